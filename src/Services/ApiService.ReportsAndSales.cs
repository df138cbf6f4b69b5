/*
 * Sends point-of-sale requests to the backend and reshapes the JSON that comes back. Each call
 * builds a JObject from its arguments and from session state in UserConf, then posts it through
 * M3rcurioWSAsync with an endpoint constant from Constants. Most public report methods pair with a
 * Get… helper: the public one reads UserInfo, formats the dates as yyyy-MM-dd and calls the
 * helper, then runs the result through the model types and serializes it again. Helpers catch
 * every exception, email the exception text only when Debug_Mode holds "1", and return whatever
 * string they had set so far. The cash-out call needs UserConf.newSaleTokaServices to be filled in
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using XamarinTordaRioApp.Models;
using Newtonsoft.Json;
using XamarinTordaRioApp.AppCode;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;
using XamarinTordaRioApp.Utils;
namespace XamarinTordaRioApp.Services
{
    public partial class ApiService
    {
        /// <summary>
        /// Sends a cash-out built from the logged-in user and the pending sale in
        /// UserConf.newSaleTokaServices. When UserInfo is null it makes no call and returns a
        /// response with no responseCode set.
        /// </summary>
        public async Task<TransactionResponse> OtherServicesTokaCashOut()
        {
            // Created up front so that every path returns a non-null object. The no-user path
            // returns it as is, and the failure paths either fill it in or replace it.
            TransactionResponse trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var tokaRequest = new TokaRequest();
                    // Only a positive dbAmount reaches the backend. A zero or negative amount
                    // returns at once with responseCode "03".
                    if (UserConf.newSaleTokaServices.dbAmount > 0)
                    {
                        tokaRequest.Reference = UserConf.newSaleTokaServices.strReference;
                        tokaRequest.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                        tokaRequest.ClientID = UserConf.UserInfo.Client_ID;
                        tokaRequest.CurrencyID = UserConf.UserInfo.Currency_ID;
                        tokaRequest.IMEI = Constants.IMEI;
                        tokaRequest.MACAddress = Constants.MAC;
                        tokaRequest.ParentID = UserConf.UserInfo.Parent_ID;
                        tokaRequest.STraceIP = Constants.IP_ADDRESS;
                        // The port and the transaction fee are sent as fixed zeros, whatever the
                        // sale holds.
                        tokaRequest.STracePort = 0;
                        tokaRequest.TTID = UserConf.UserInfo.TT_ID;
                        tokaRequest.UserLogin = UserConf.Login;
                        tokaRequest.UserPassword = UserConf.Password;
                        tokaRequest.ProductCode = UserConf.newSaleTokaServices.strProductCode;
                        // ProductAmount takes the sale's dbFee and DepositAmount takes its
                        // dbAmount, so the two sale fields go to different request fields.
                        tokaRequest.ProductAmount = UserConf.newSaleTokaServices.dbFee;
                        tokaRequest.DepositAmount = UserConf.newSaleTokaServices.dbAmount;
                        tokaRequest.TransactionFee = 0;
                        // A zero parity becomes -1 and any other value passes through. For
                        // example, 0 is sent as -1 and 2 is sent as 2.
                        tokaRequest.BillingReferenceParity = UserConf.newSaleTokaServices.intReferenceParity != 0 ? UserConf.newSaleTokaServices.intReferenceParity : -1;
                        List<OptionalFields> salesOpc = new List<OptionalFields>();
                        OptionalFields Addition = new OptionalFields();
                        Addition.name = "Adicionales";
                        // Builds one optional field whose value has the form
                        // "user:<name>;amount:<currency text>". The amount is formatted with the
                        // "c" currency pattern of Constants.cultureInfo, so the symbol and
                        // separators follow that culture.
                        Addition.value = $"user:{UserConf.newSaleTokaServices.strName};amount:{UserConf.newSaleTokaServices.dbAmount.ToString("c", Constants.cultureInfo)}";
                        salesOpc.Add(Addition);
                        tokaRequest.OptionalFields = salesOpc;
                        // The anonymous wrapper puts the request under a property named
                        // TokaRequest, so the body becomes {"TokaRequest": {...}}.
                        JObject jsonLogin = JObject.FromObject(new { TokaRequest = tokaRequest });
                        // If deserializing the backend text gives null, a fresh response with code
                        // "99" replaces it, so callers never get a null back.
                        trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(jsonLogin, Constants.SEND_SERVICES_TOKA_OUT));
                        if (trResponse == null)
                        {
                            trResponse = new TransactionResponse();
                            trResponse.responseCode = "99";
                        }
                    }
                    else
                    {
                        trResponse.responseCode = "03";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, from the network call or from deserializing, ends with
                // responseCode "99". If a response object already exists, its other fields are
                // kept.
                if (trResponse == null)
                {
                    trResponse = new TransactionResponse();
                }
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #region GetCurrentBalance
        /// <summary>
        /// Returns the balances as one flat JSON array string, or an empty string when no user is
        /// logged in. The helper's reply must be a JSON array of key/value groups; each group's
        /// list is joined in the order the dictionary enumerates them. There is no try here, so
        /// parse errors reach the caller.
        /// </summary>
        public async Task<string> GetCurrentBalance()
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                // The user's Client_ID is sent as Parent_id, with product type 1 and brand code
                // "--". If the helper failed and returned an empty string, the deserializer gets
                // that empty text.
                CurrentBalanceDictionary[] arrCB = JsonConvert.DeserializeObject<CurrentBalanceDictionary[]>(await GetCurrentBalanceReport(UserConf.UserInfo.Client_ID, 1, "--"));
                Dictionary<string, List<CurrentBalance>> dictionaryCB = new Dictionary<string, List<CurrentBalance>>();
                foreach (CurrentBalanceDictionary cbd in arrCB)
                {
                    // Dictionary.Add throws ArgumentException if two groups share a key, and that
                    // exception reaches the caller.
                    dictionaryCB.Add(cbd.Key, cbd.Value);
                }
                if (dictionaryCB != null)
                {
                    // Flattens the groups. For example, {"A":[b1,b2],"B":[b3]} becomes [b1,b2,b3];
                    // an empty array of groups gives "[]".
                    List<CurrentBalance> lstCB = dictionaryCB.SelectMany(s => s.Value).ToList();
                    string strJsonCB = JsonConvert.SerializeObject(lstCB);
                    if (!string.IsNullOrEmpty(strJsonCB))
                    {
                        // Storing the parsed array under "items" and reading it back yields the
                        // array's JToken text. That text is indented, unlike the compact
                        // SerializeObject output above.
                        JObject jsonCurrentBalance = new JObject();
                        jsonCurrentBalance["items"] = JToken.Parse(strJsonCB);
                        strRespuesta = jsonCurrentBalance["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Posts the three fields to the current-balance endpoint and returns the raw response
        /// text. On any exception it returns an empty string, after emailing the exception text if
        /// Debug_Mode is "1".
        /// </summary>
        private async Task<string> GetCurrentBalanceReport(int Parent_id, int PT_id, string Brand_Code)
        {
            string strJson = string.Empty;
            try
            {
                var jsonCurrentBalance = new JObject();
                jsonCurrentBalance.Add("Parent_id", Parent_id);
                jsonCurrentBalance.Add("PT_id", PT_id);
                jsonCurrentBalance.Add("Brand_Code", Brand_Code);
                strJson = await M3rcurioWSAsync(jsonCurrentBalance, Constants.GET_CURRENT_BALANCE);
            }
            catch (Exception ex)
            {
                // Any Debug_Mode value other than "1" silently swallows the exception. The send is
                // awaited, so a mail failure inside the catch reaches the caller.
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Saldo Actual {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region TransactionsReport & GetTransactionsReport
        /// <summary>
        /// Sends the user's Parent_ID as Client_id and Client_ID as Child_id, with product type 1
        /// and the caller's sub-product type. Only the date part of Start and End is used. The
        /// result goes through the Transactions model, so only fields that model maps survive.
        /// </summary>
        public async Task<string> TransactionsReport(DateTime Start, DateTime End, int SPT_ID)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Transactions[] arrT = JsonConvert.DeserializeObject<Transactions[]>
                    (await GetTransactionsReport(UserConf.UserInfo.Parent_ID,
                    UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), 1, SPT_ID));
                // An empty result array gives an empty string rather than "[]". Callers must treat
                // both as "no rows".
                if (arrT.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrT);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Returns the value of the first property of the response object as text. For example,
        /// {"Table":[{...}]} gives "[{...}]". An empty response, or an object with no properties,
        /// gives "[]".
        /// </summary>
        public async Task<string> GetTransactionsReport(int Client_id, int Child_id, string StartDate, string EndDate, int PT_id, int SPT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransactionsReport = new JObject();
                jsonGetTransactionsReport.Add("Client_id", Client_id);
                jsonGetTransactionsReport.Add("Child_id", Child_id);
                jsonGetTransactionsReport.Add("StartDate", StartDate);
                jsonGetTransactionsReport.Add("EndDate", EndDate);
                jsonGetTransactionsReport.Add("PT_id", PT_id);
                jsonGetTransactionsReport.Add("SPT_id", SPT_id);
                strJson = await M3rcurioWSAsync(jsonGetTransactionsReport, Constants.GET_TRANSACTIONS_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    // Values() lists the property values in order, and FirstOrDefault is null only
                    // when the object has no properties. The text is parsed a second time to read
                    // that value.
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                // If parsing fails after the call, strJson still holds the raw response and is
                // returned as is; a failure during the call leaves it empty.
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Transacciones {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region PaymentsReport & GetPaymentsReport
        /// <summary>
        /// Same round-trip as the transactions report, through the Payments model. Only Client_ID
        /// identifies the user, and statusPayment passes straight through.
        /// </summary>
        public async Task<string> PaymentsReport(DateTime Start, DateTime End, int statusPayment)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Payments[] arrT = JsonConvert.DeserializeObject<Payments[]>
                    (await GetPaymentsReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), statusPayment));
                if (arrT.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrT);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unwraps the first property value just like the transactions helper, with "[]" for an
        /// empty reply. The key names differ, so Client_ID and StatusPayments must keep this casing
        /// for this endpoint.
        /// </summary>
        public async Task<string> GetPaymentsReport(int Client_id, string StartDate, string EndDate, int statusPayment)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetPaymentsReport = new JObject();
                jsonGetPaymentsReport.Add("Client_ID", Client_id);
                jsonGetPaymentsReport.Add("StartDate", StartDate);
                jsonGetPaymentsReport.Add("EndDate", EndDate);
                jsonGetPaymentsReport.Add("StatusPayments", statusPayment);
                strJson = await M3rcurioWSAsync(jsonGetPaymentsReport, Constants.GET_PAYMENTS_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Pagos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region GetDepositByPaymentDate
        /// <summary>
        /// Returns deposits for one deposit id, action code, TT_ID and payment date. It returns
        /// null on any exception or an empty reply, and an empty list when the reply object has no
        /// properties.
        /// </summary>
        public async Task<List<Deposits>> GetDepositbyPaymentDate(int Deposit_ID, string strActionCode, int iTTID, string strPaymentDate)
        {
            List<Deposits> deposits = null;
            string strJson = string.Empty;
            try
            {
                JObject jsonGDBPD = new JObject();
                jsonGDBPD.Add("Deposit_ID", Deposit_ID);
                jsonGDBPD.Add("Action_Code", strActionCode);
                jsonGDBPD.Add("TT_ID", iTTID);
                jsonGDBPD.Add("PaymentDate", strPaymentDate);
                strJson = await M3rcurioWSAsync(jsonGDBPD, Constants.GET_DEPOSIT_BY_PAYMENT_DATE);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = ((JObject.Parse(strJson)).Values().FirstOrDefault()).ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                    // Deserializing only inside the non-empty branch leaves deposits null for an
                    // empty reply, so callers must check for null as well as for an empty list.
                    deposits = JsonConvert.DeserializeObject<List<Deposits>>(strJson);
                }
            }
            catch (Exception)
            {
                // Failures are not reported or mailed here; the null return is the only sign of an
                // error.
                deposits = null;
            }
            return deposits;
        }
        #endregion


        #region TransfersReport & GetTransfersReport
        /// <summary>
        /// Uses the same group-flattening as GetCurrentBalance, with product type 1 and brand "--".
        /// A repeated group key throws from Dictionary.Add, and parse errors reach the caller.
        /// </summary>
        public async Task<string> TransfersReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            int PT_id = 1;
            if (UserConf.UserInfo != null)
            {
                string brand = "--";
                TransfersDictionary[] arrTD = JsonConvert.DeserializeObject<TransfersDictionary[]>(await GetTransfersReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), PT_id, brand));
                Dictionary<string, List<Transfers>> dictionaryTransfers = new Dictionary<string, List<Transfers>>();
                foreach (TransfersDictionary trd in arrTD)
                {
                    dictionaryTransfers.Add(trd.Key, trd.Value);
                }
                if (dictionaryTransfers != null)
                {
                    List<Transfers> lstTransfers = dictionaryTransfers.SelectMany(s => s.Value).ToList();
                    string strJsonTransfers = JsonConvert.SerializeObject(lstTransfers);
                    if (!string.IsNullOrEmpty(strJsonTransfers))
                    {
                        JObject jsonTransfers = new JObject();
                        jsonTransfers["items"] = JToken.Parse(strJsonTransfers);
                        strRespuesta = jsonTransfers["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unlike the transactions and payments helpers, this returns the raw reply without
        /// unwrapping. TransfersReport therefore reads the whole reply as an array of
        /// TransfersDictionary groups. It returns an empty string on any exception.
        /// </summary>
        public async Task<string> GetTransfersReport(int Client_id, string StartDate, string EndDate, int PT_id, string Brand_Code)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransTersReport = new JObject();
                jsonGetTransTersReport.Add("Client_id", Client_id);
                jsonGetTransTersReport.Add("StartDate", StartDate);
                jsonGetTransTersReport.Add("EndDate", EndDate);
                jsonGetTransTersReport.Add("PT_id", PT_id);
                jsonGetTransTersReport.Add("Brand_Code", Brand_Code);
                strJson = await M3rcurioWSAsync(jsonGetTransTersReport, Constants.GET_TRANSFERS_REPORT);
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Traspasos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion
        #region TransfersReceivedReport & GetTransfersReceivedReport
        /// <summary>
        /// Same flow as TransfersReport but without a brand code, reading groups from the
        /// received-transfers endpoint.
        /// </summary>
        public async Task<string> TransfersReceivedReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            int PT_id = 1;
            if (UserConf.UserInfo != null)
            {
                TransfersDictionary[] arrTD = JsonConvert.DeserializeObject<TransfersDictionary[]>(await GetTransfersReceivedReport(UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), PT_id));
                Dictionary<string, List<Transfers>> dictionaryTransfers = new Dictionary<string, List<Transfers>>();
                foreach (TransfersDictionary trd in arrTD)
                {
                    dictionaryTransfers.Add(trd.Key, trd.Value);
                }
                if (dictionaryTransfers != null)
                {
                    List<Transfers> lstTransfers = dictionaryTransfers.SelectMany(s => s.Value).ToList();
                    string strJsonTransfers = JsonConvert.SerializeObject(lstTransfers);
                    if (!string.IsNullOrEmpty(strJsonTransfers))
                    {
                        JObject jsonTransfers = new JObject();
                        jsonTransfers["items"] = JToken.Parse(strJsonTransfers);
                        strRespuesta = jsonTransfers["items"].ToString();
                    }
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// This endpoint expects the keys Client_ID, Date_Start, Date_End and Product_Type, not the
        /// StartDate and EndDate names the other reports use.
        /// </summary>
        public async Task<string> GetTransfersReceivedReport(int Client_id, string StartDate, string EndDate, int PT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetTransTersReport = new JObject();
                jsonGetTransTersReport.Add("Client_ID", Client_id);
                jsonGetTransTersReport.Add("Date_Start", StartDate);
                jsonGetTransTersReport.Add("Date_End", EndDate);
                jsonGetTransTersReport.Add("Product_Type", PT_id);
                strJson = await M3rcurioWSAsync(jsonGetTransTersReport, Constants.GET_TRANSFERS_RECEIVED_REPORT);
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Traspasos Recibidos {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion

        #region SalesReport & GetSalesReport
        /// <summary>
        /// Sends Parent_ID as Client_id and Client_ID as Child_id, with CreditStatus true and
        /// product type 1. The result goes through the Sales model, and an empty array gives an
        /// empty string.
        /// </summary>
        public async Task<string> SalesReport(DateTime Start, DateTime End)
        {
            string strRespuesta = string.Empty;
            if (UserConf.UserInfo != null)
            {
                Sales[] arrS = JsonConvert.DeserializeObject<Sales[]>
                    (await GetSalesReport(UserConf.UserInfo.Parent_ID,
                    UserConf.UserInfo.Client_ID,
                    Start.ToString("yyyy-MM-dd"), End.ToString("yyyy-MM-dd"), true, 1));
                if (arrS.Count() > 0)
                {
                    strRespuesta = JsonConvert.SerializeObject(arrS);
                }
            }
            return strRespuesta;
        }
        /// <summary>
        /// Unwraps the first property value like the other helpers: an empty reply, or an object
        /// with no properties, gives "[]", and a failed call an empty string.
        /// </summary>
        public async Task<string> GetSalesReport(int Client_id, int Child_id, string StartDate, string EndDate, bool CreditStatus, int PT_id)
        {
            string strJson = string.Empty;
            try
            {
                var jsonGetSalesReport = new JObject();
                jsonGetSalesReport.Add("Client_id", Client_id);
                jsonGetSalesReport.Add("Child_id", Child_id);
                jsonGetSalesReport.Add("StartDate", StartDate);
                jsonGetSalesReport.Add("EndDate", EndDate);
                jsonGetSalesReport.Add("CreditStatus", CreditStatus);
                jsonGetSalesReport.Add("PT_id", PT_id);
                strJson = await M3rcurioWSAsync(jsonGetSalesReport, Constants.GET_SALES_REPORT);
                if (!string.IsNullOrEmpty(strJson))
                {
                    if ((JObject.Parse(strJson)).Values().FirstOrDefault() != null)
                    {
                        strJson = (JObject.Parse(strJson)).Values().FirstOrDefault().ToString();
                    }
                    else
                    {
                        strJson = "[]";
                    }
                }
                else
                {
                    strJson = "[]";
                }
            }
            catch (Exception ex)
            {
                if (UserConf.Debug_Mode.Applicative_Value.Equals("1"))
                {
                    var from = UserConf.Smpt_User.Applicative_Value;
                    var pass = UserConf.Smpt_Pass.Applicative_Value;
                    var subject = $"Error en reporte de Ventas {Constants.PLATFORM}";
                    var body = ex.ToString();
                    await SMTP_MailMessage.sendMessage(from, pass, "app.errors@mail.example", subject, body);
                }
            }
            return strJson;
        }
        #endregion

        #region GetTaeTicket
        /// <summary>
        /// Wraps the text from Ticket, called with the TAE sub-product id and its endpoint, in a
        /// TicketResponse and returns it as JSON. Status is set to true whatever Ticket returned.
        /// </summary>
        public async Task<string> GetTaeTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.TAE.ToInt(), Constants.GET_TICKET_TAE);
            resp.Status = true;

            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetServicesTicket
        /// <summary>
        /// Same wrapper for bill-payment receipts, using the PagoDeServicios sub-product id and the
        /// services ticket endpoint. Status is likewise always true.
        /// </summary>
        public async Task<string> GetServicesTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.PagoDeServicios.ToInt(), Constants.GET_TICKET_SERVICES);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetVelratraTicket
        /// <summary>
        /// Private variant that passes the Velratra sub-product id and its ticket endpoint to Ticket.
        /// It sets Status true like the public ticket methods.
        /// </summary>
        private async Task<string> GetVelratraTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.Velratra.ToInt(), Constants.GET_TICKET_VELRATRA);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetTeleviaTicket
        /// <summary>
        /// Private variant for toll receipts that passes the RedesDePeaje sub-product id and the
        /// Televia ticket endpoint to Ticket. Status is always true.
        /// </summary>
        private async Task<string> GetTeleviaTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.RedesDePeaje.ToInt(), Constants.GET_TICKET_TELEVIA);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetIaveTicket
        private async Task<string> GetIaveTicket(int Client_ID, long Supplier_Folio, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket(Client_ID, Supplier_Folio, Ticket_Name, Lang_ID, SubProductTypes.RedesDePeaje.ToInt(), Constants.GET_TICKET_IAVE);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region IsTicket Services, Velratra, Televia, Iave
        public async Task<string> IsTicketServices(string strFolio)
        {
            return await GetServicesTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.SERVICES, 1);
        }

        public async Task<string> IsTicketVelratra(string strFolio)
        {
            return await GetVelratraTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.Velratra, 1);
        }

        public async Task<string> IsTicketTelevia(string strFolio)
        {
            return await GetTeleviaTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.TELEVIA, 1);
        }

        public async Task<string> IsTicketIave(string strFolio)
        {
            return await GetIaveTicket(UserConf.UserInfo.Client_ID, long.Parse(strFolio), TicketNames.IAVE, 1);
        }
        #endregion

        #region Ticket History
        public async Task<string> GetTaeTicket_History(int Client_ID, long Supplier_Folio, DateTime Date, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket_History(Client_ID, Supplier_Folio, Date.ToString("yyyy-MM-dd"), Ticket_Name, Lang_ID, SubProductTypes.TAE.ToInt(), Constants.GET_TICKET_TAE_HISTORY);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }

        public async Task<string> GetServicesTicket_History(int Client_ID, long Supplier_Folio, DateTime Date, TicketNames Ticket_Name, int Lang_ID)
        {
            var resp = new TicketResponse();
            resp.TicketLong = await Ticket_History(Client_ID, Supplier_Folio, Date.ToString("yyyy-MM-dd"), Ticket_Name, Lang_ID, SubProductTypes.PagoDeServicios.ToInt(), Constants.GET_TICKET_SERVICES_HISTORY);
            resp.Status = true;
            return JsonConvert.SerializeObject(resp);
        }
        #endregion

        #region GetClientInfo
        private async Task GetClientInfo()
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            UserConf.NewClientInfo = JsonConvert.DeserializeObject<ClientInfo>(await M3rcurioWSAsync(oBody, Constants.GET_CLIENT_INFO));
        }
        #endregion

        #region Transfers
        public async Task<string> GetChilds()
        {
            try
            {
                var oBody = new JObject();
                oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
                return await M3rcurioWSAsync(oBody, Constants.GET_CHILDS);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> SendTransfer(int Child_ID, double Amount, string Description)
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            oBody["Child_ID"] = Child_ID;
            oBody["Amount"] = Amount;
            oBody["Description"] = Description;
            oBody["User_Login"] = UserConf.Login;
            oBody["User_Password"] = UserConf.Password;
            return await M3rcurioWSAsync(oBody, Constants.SEND_TRANSFER);
        }
        #endregion

        #region Notifications
        public async Task<NotificationLoginResponse> Notification_Register_Token(string user, string password, string token)
        {
            try
            {
                var oBody = new JObject();
                oBody["user"] = user;
                oBody["password"] = password;
                oBody["token"] = token;
                return JsonConvert.DeserializeObject<NotificationLoginResponse>(await M3rcurioWSAsync(oBody, Constants.NOTIFICATION_REGISTER_TOKEN));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<ListNotificationsValues>> GetNotifications()
        {
            var oBody = new JObject();
            oBody["Client_ID"] = UserConf.UserInfo.Client_ID;
            oBody["Token"] = Settings.FCMToken;
            return JsonConvert.DeserializeObject<List<ListNotificationsValues>>(await M3rcurioWSAsync(oBody, Constants.GET_NOTIFICATIONS_BY_CLIENT_BY_TOKEN)) ?? new List<ListNotificationsValues>();
        }

        public async Task<bool> UpdateNotificationStatus(int NL_ID)
        {
            try
            {
                var oBody = new JObject();
                oBody["NL_ID"] = NL_ID;
                oBody["Status"] = 2;
                return Convert.ToBoolean(await M3rcurioWSAsync(oBody, Constants.UPDATE_NOTIFICATION_STATUS));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<byte[]> GetImageNotification(string url)
        {
            try
            {
                return await Constants.CLIENT.GetByteArrayAsync(url);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region SaleServices
        /// <summary>
        /// Fills UserConf.newSaleServices and validates the reference. Returns empty when the
        /// reference is valid, otherwise the description of the error.
        /// </summary>
        public async Task<string> FillSaleObject(string strReference, string strProductCode, int intSptID, double dbFee, int intCodeVerification, double dbAmount)
        {
            UserConf.newSaleServices = new SaleServices
            {
                strReference = strReference,
                strProductCode = strProductCode,
                intSptID = intSptID,
                dbFee = dbFee,
                intCodeVerification = intCodeVerification,
                dbSubTotal = dbAmount,
                dbAmount = dbAmount + dbFee,
                producto = UserConf.Products[intSptID].Where(W => W.Product_Code == strProductCode).Select(S => S.Brand_Code).FirstOrDefault() ?? string.Empty,
                optionalFields = new List<OptionalFields>()
            };
            string strMensajeError = await BillPaymentValidateRefWCF();
            if (!string.IsNullOrEmpty(strMensajeError))
            {
                return strMensajeError;
            }
            if (UserConf.ReferenceResponse == null || UserConf.ReferenceResponse.responseCode != "00")
            {
                return GetCodeDescription(UserConf.ReferenceResponse?.responseCode ?? "99");
            }
            UserConf.newSaleServices.optionalFields = UserConf.ReferenceResponse.optionalFields ?? new List<OptionalFields>();
            // With no amount typed, the amount owed that the reference carries is the subtotal.
            var importe = UserConf.newSaleServices.optionalFields.FirstOrDefault(F => F.name == "importe");
            if (dbAmount == 0 && importe != null)
            {
                UserConf.newSaleServices.dbSubTotal = Convert.ToDouble(importe.value, Constants.cultureInfo);
                UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbSubTotal + dbFee;
            }
            // The pending orders of an account that pays by order, which the page lists to choose from.
            var pedidos = UserConf.newSaleServices.optionalFields.FirstOrDefault(F => F.name == "vAdicionales");
            if (pedidos != null)
            {
                UserConf.newSaleServices.payList = JsonConvert.DeserializeObject<List<Payment>>(pedidos.value);
            }
            return string.Empty;
        }

        public async Task<TransactionResponse> SaleServices()
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    if (UserConf.newSaleServices.dbSubTotal > 0)
                    {
                        var request = new billPaymentRequest();
                        request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                        request.ClientID = UserConf.UserInfo.Client_ID;
                        request.CurrencyID = UserConf.UserInfo.Currency_ID;
                        request.IMEI = Constants.IMEI;
                        request.MACAddress = Constants.MAC;
                        request.ParentID = UserConf.UserInfo.Parent_ID;
                        request.STraceIP = Constants.IP_ADDRESS;
                        request.STracePort = 0;
                        request.TTID = UserConf.UserInfo.TT_ID;
                        request.UserLogin = UserConf.Login;
                        request.UserPassword = UserConf.Password;
                        request.ProductCode = UserConf.newSaleServices.strProductCode;
                        request.Reference = UserConf.newSaleServices.strReference;
                        request.ProductAmount = UserConf.newSaleServices.dbSubTotal;
                        request.TransactionFee = UserConf.newSaleServices.dbFee;
                        request.BillingReferenceParity = UserConf.newSaleServices.intCodeVerification;
                        request.OptionalFields = UserConf.newSaleServices.optionalFields;
                        JObject objJson = JObject.FromObject(new { request = request });
                        trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.SEND_SERVICES_SALE));
                        if (trResponse == null)
                        {
                            trResponse = new TransactionResponse();
                            trResponse.responseCode = "99";
                        }
                    }
                    else
                    {
                        trResponse.responseCode = "03";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region SaleVelratra
        public async Task<TransactionResponse> SaleVelratra(string strPhone, string strAmount, string strProductCode, string strEmail)
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var request = new VelratraRequest();
                    request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                    request.CellNumber = strPhone;
                    request.ClientID = UserConf.UserInfo.Client_ID;
                    request.CurrencyID = UserConf.UserInfo.Currency_ID;
                    request.Email = strEmail;
                    request.IMEI = Constants.IMEI;
                    request.MACAddress = Constants.MAC;
                    request.ParentID = UserConf.UserInfo.Parent_ID;
                    request.ProductAmount = Convert.ToDouble(strAmount, Constants.cultureInfo);
                    request.ProductCode = strProductCode;
                    request.STraceIP = Constants.IP_ADDRESS;
                    request.STracePort = 0;
                    request.TTID = UserConf.UserInfo.TT_ID;
                    request.UserLogin = UserConf.Login;
                    request.UserPassword = UserConf.Password;
                    JObject objJson = JObject.FromObject(new { request = request });
                    trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.SEND_VELRATRA_SALE));
                    if (trResponse == null)
                    {
                        trResponse = new TransactionResponse();
                        trResponse.responseCode = "99";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region SaleRedesPeaje
        /// <summary>
        /// TeleVía tags (brand code "16") go to the TeleVía sale, every other network to IAVE.
        /// </summary>
        public async Task<TransactionResponse> SaleRedesPeaje(string strTag, string strBrand, string strProductCode, double dbSubTotal, double dbFee, double dbTotal)
        {
            var trResponse = new TransactionResponse();
            try
            {
                if (UserConf.UserInfo != null)
                {
                    var request = new RedesPeajeRequest();
                    request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                    request.ClientID = UserConf.UserInfo.Client_ID;
                    request.CurrencyID = UserConf.UserInfo.Currency_ID;
                    request.IMEI = Constants.IMEI;
                    request.MACAddress = Constants.MAC;
                    request.ParentID = UserConf.UserInfo.Parent_ID;
                    request.ProductAmount = dbSubTotal;
                    request.ProductCode = strProductCode;
                    request.Reference = strTag;
                    request.Tag = strTag;
                    request.STraceIP = Constants.IP_ADDRESS;
                    request.STracePort = 0;
                    request.TTID = UserConf.UserInfo.TT_ID;
                    request.UserLogin = UserConf.Login;
                    request.UserPassword = UserConf.Password;
                    string strBrandCode = UserConf.Products[SubProductTypes.RedesDePeaje.ToInt()].Where(W => W.Product_Code == strProductCode).Select(S => S.Brand_Code).FirstOrDefault();
                    JObject objJson = JObject.FromObject(new { request = request });
                    trResponse = JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, strBrandCode == "16" ? Constants.SEND_TELEVIA_SALE : Constants.SEND_IAVE_SALE));
                    if (trResponse == null)
                    {
                        trResponse = new TransactionResponse();
                        trResponse.responseCode = "99";
                    }
                }
            }
            catch (Exception)
            {
                trResponse = new TransactionResponse();
                trResponse.responseCode = "99";
            }
            return trResponse;
        }
        #endregion

        #region PaymentsQR
        public async Task<string> EncryptSHA256(string text, string transactionNumber)
        {
            return CryptoMethods.EncryptSHA256(text, transactionNumber);
        }

        /// <summary>
        /// Keeps the QR sale in UserConf.newSaleQrZentator and registers it as a pending payment.
        /// Returns the response code, or "99" when the call fails.
        /// </summary>
        public async Task<string> FillSalePaymentQrObject(string strReference, string strProductCode, double dbTotal, double dbFee, string strAgente, string strSubsidiaria, string strTienda,
            string strCajero, string strTerminal, string strTransaction, string strHash, string strAmount, string strRetiro, string strReferenceEncrypt, string strLong, string strLat, string strAddress)
        {
            UserConf.newSaleQrZentator = new PaymentQrZentator
            {
                strReference = strReference,
                strTotal = dbTotal.ToString("0.00"),
                strAgente = strAgente,
                strSubsidiaria = strSubsidiaria,
                strTienda = strTienda,
                strCajero = strCajero,
                strTerminal = strTerminal,
                strTransaction = strTransaction,
                strHash = strHash,
                strAmount = strAmount,
                strRetiro = strRetiro,
                strReferenceEncrypt = strReferenceEncrypt,
                strProductCode = strProductCode,
                dbSubTotal = dbTotal,
                dbFee = dbFee,
                optionalFields = new List<OptionalFields>
                {
                    new OptionalFields { name = "referenceEncrypt", value = strReferenceEncrypt },
                    new OptionalFields { name = "transaction", value = strTransaction },
                    new OptionalFields { name = "longitude", value = strLong },
                    new OptionalFields { name = "latitude", value = strLat },
                    new OptionalFields { name = "address", value = strAddress }
                }
            };
            var response = await SendPayment(strReference, strProductCode, dbTotal, dbFee, UserConf.newSaleQrZentator.optionalFields);
            return response?.responseCode ?? "99";
        }

        /// <summary>
        /// Keeps the QR sale in UserConf.newSaleQrWellario with the folio and date the payment was
        /// registered under. Returns the response code, or "99" when the call fails.
        /// </summary>
        public async Task<string> FillSalePaymentQrWellarioObject(string strReference, string strProductCode, double dbAmount, double dbFee, string strTransaction, string strAmount, string strLong, string strLat, string strAddress)
        {
            UserConf.newSaleQrWellario = new PaymentQrWellario
            {
                Reference = strReference,
                ProductCode = strProductCode,
                ProductAmount = dbAmount,
                TransactionFee = dbFee,
                OptionalFields = new List<OptionalFields>
                {
                    new OptionalFields { name = "transaction", value = strTransaction },
                    new OptionalFields { name = "amount", value = strAmount },
                    new OptionalFields { name = "longitude", value = strLong },
                    new OptionalFields { name = "latitude", value = strLat },
                    new OptionalFields { name = "address", value = strAddress }
                }
            };
            var response = await SendPayment(strReference, strProductCode, dbAmount, dbFee, UserConf.newSaleQrWellario.OptionalFields);
            if (response?.optionalFields != null)
            {
                UserConf.newSaleQrWellario.Register_Folio = response.optionalFields.Where(W => W.name == "Register_Folio").Select(S => S.value).FirstOrDefault();
                UserConf.newSaleQrWellario.Register_Date = response.optionalFields.Where(W => W.name == "Register_Date").Select(S => S.value).FirstOrDefault();
            }
            return response?.responseCode ?? "99";
        }

        private async Task<TransactionResponse> SendPayment(string strReference, string strProductCode, double dbAmount, double dbFee, List<OptionalFields> optionalFields)
        {
            try
            {
                var request = new paymentsRequest();
                request.BEOwnerID = UserConf.UserInfo.BE_Owner_ID;
                request.ClientID = UserConf.UserInfo.Client_ID;
                request.CurrencyID = UserConf.UserInfo.Currency_ID;
                request.IMEI = Constants.IMEI;
                request.MACAddress = Constants.MAC;
                request.ParentID = UserConf.UserInfo.Parent_ID;
                request.STraceIP = Constants.IP_ADDRESS;
                request.STracePort = 0;
                request.TTID = UserConf.UserInfo.TT_ID;
                request.UserLogin = UserConf.Login;
                request.UserPassword = UserConf.Password;
                request.ProductCode = strProductCode;
                request.Reference = strReference;
                request.ProductAmount = dbAmount;
                request.TransactionFee = dbFee;
                request.OptionalFields = optionalFields;
                JObject objJson = JObject.FromObject(new { request = request });
                return JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(objJson, Constants.PAYMENTS_SALES_TRANSACTION));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> UpdatePaymentTransaction(string strReference, double dbAmount, string strResponseCode, string strRegisterFolio, string strRegisterDate)
        {
            try
            {
                var oBody = new JObject();
                oBody["Reference"] = strReference;
                oBody["Amount"] = dbAmount;
                oBody["Response_Code"] = strResponseCode;
                oBody["Register_Folio"] = strRegisterFolio;
                oBody["Register_Date"] = strRegisterDate;
                return JsonConvert.DeserializeObject<TransactionResponse>(await M3rcurioWSAsync(oBody, Constants.UPDATE_PAYMENT_TRANSACTION))?.responseCode ?? "99";
            }
            catch (Exception)
            {
                return "99";
            }
        }

        /// <summary>
        /// Sends the reversal to the QR provider; once it answers "00" the reversal is no longer
        /// pending.
        /// </summary>
        public async Task<PaymentQrReverseZentatorResponse> SendReversePaymentQrZentator(PaymentQrReverseZentatorRequest request)
        {
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                var response = await Constants.CLIENT.PostAsync(UserConf.Qr_Url_Miratix_Api.Applicative_Value + "reverse", content);
                response.EnsureSuccessStatusCode();
                var reverseResponse = JsonConvert.DeserializeObject<PaymentQrReverseZentatorResponse>(await response.Content.ReadAsStringAsync());
                if (reverseResponse?.codigo == "00")
                {
                    Constants.paymentQrReverseZentatorPendings.Remove(request.codigoBarras);
                }
                return reverseResponse;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
