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
        /// Unwraps the first property value like the other helpers, but an object with no
        /// properties gives an empty string instead of "[]", and an empty reply stays empty.
        /// SalesReport then deserializes that empty text.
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
                        strJson = string.Empty;
                    }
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
    }
}
