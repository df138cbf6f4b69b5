/*
 * Stand-in for the app's backend, which cannot be had here: one handler per wsMobile.svc method
 * that the app posts to. Each reads the JSON object the app sends, checks it against the state
 * (credentials, products, amounts, balance, references, folios), changes the state where the call
 * is a sale, transfer or update, and answers {"<method>Result": value}, the app reading only that
 * first value. Amounts go out as invariant "0.00" text and dates as "yyyy-MM-dd HH:mm:ss".
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace TordaRioBackend
{
    public class Handlers
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly BackendServer server;
        readonly State state;
        readonly Dictionary<string, Func<JsonObject, JsonNode>> methods;

        public Handlers(BackendServer server)
        {
            this.server = server;
            state = server.State;
            methods = new Dictionary<string, Func<JsonObject, JsonNode>>(StringComparer.OrdinalIgnoreCase)
            {
                ["getConfigurations"] = GetConfigurations,
                ["getLabels"] = GetLabels,
                ["getInformation"] = GetInformation,
                ["getProductsToSell"] = GetProductsToSell,
                ["getCompanyName"] = r => state.Business_Entities.FirstOrDefault(b => b.BE_Owner_ID == Int(r, "Be_Owner_ID"))?.Name ?? "",
                ["Get_Client_Info_Json"] = GetClientInfo,
                ["Get_Available_Children_Json"] = GetChildren,
                ["BalanceTransfer"] = BalanceTransfer,
                ["Register_Deposit_by_Applicative"] = RegisterDeposit,
                ["notificationRegisterToken"] = RegisterToken,
                ["getNotifications"] = r => Notifications(Int(r, "Client_ID"), null),
                ["getNotificationsByClientIDByToken"] = r => Notifications(Int(r, "Client_ID"), Str(r, "Token")),
                ["updateNotificationStatus"] = UpdateNotificationStatus,
                ["getCurrentBalanceReport2"] = GetCurrentBalance,
                ["getTransactionsReport"] = GetTransactionsReport,
                ["getSalesReport"] = GetSalesReport,
                ["getTransfersReport2"] = r => TransfersReport(Int(r, "Client_id"), Str(r, "StartDate"), Str(r, "EndDate"), false),
                ["Get_Report_Transfers_Reveived_V2"] = r => TransfersReport(Int(r, "Client_ID"), Str(r, "Date_Start"), Str(r, "Date_End"), true),
                ["getPaymentsReport"] = GetPaymentsReport,
                ["getDepositbyPaymentDate"] = GetDepositByPaymentDate,
                ["topUpSale2"] = r => TopUpSale(Unwrap(r)),
                ["billPaymentSaleV2"] = r => BillPaymentSale(Unwrap(r)),
                ["velratraSale"] = r => VelratraSale(Unwrap(r)),
                ["tviaSale"] = r => TollSale(Unwrap(r), "16"),
                ["iaveSale"] = r => TollSale(Unwrap(r), "59", "61"),
                ["getTopUpTicketSMS"] = Ticket,
                ["getBillTicketSMS"] = Ticket,
                ["getVelratraTicketSMS"] = Ticket,
                ["getTViaTicketSMS"] = Ticket,
                ["getIaveTicketSMS"] = Ticket,
                ["getTopUpTicketSMS_History"] = Ticket,
                ["getBillTicketSMS_History"] = Ticket,
                ["paymentsSale"] = r => PaymentsSale(Unwrap(r)),
                ["updatePaymentTransaction"] = UpdatePaymentTransaction,
                ["getBPReference"] = GetBPReference,
                ["getTokaReference"] = GetTokaReference,
                ["TokaCashIn"] = r => Toka(Unwrap(r), true),
                ["TokaCashOut"] = r => Toka(Unwrap(r), false),
            };
        }

        public async Task<IResult> Handle(string method, HttpRequest request)
        {
            if (!methods.TryGetValue(method, out var handler))
            {
                return Results.NotFound();
            }
            JsonObject body;
            try
            {
                body = await JsonNode.ParseAsync(request.Body) as JsonObject ?? new JsonObject();
            }
            catch (JsonException)
            {
                return Results.BadRequest();
            }
            JsonNode result;
            lock (state.Lock)
            {
                result = handler(body);
            }
            return Results.Text(new JsonObject { [method + "Result"] = result }.ToJsonString(Output), "application/json");
        }

        // The QR provider's API behind qr_url_miratix_api: a reversal ({transaccion, codigoBarras,
        // monto}) cancels the charge registered with that code or transaction number and answers
        // the provider's own shape {codigo, mensaje, folio, detalles, resultado}.
        public async Task<IResult> Reverse(HttpRequest request)
        {
            JsonObject body = null;
            try
            {
                body = await JsonNode.ParseAsync(request.Body) as JsonObject;
            }
            catch (JsonException)
            {
            }
            if (body?["codigoBarras"] == null)
            {
                return Results.NotFound();
            }
            var transaction = Str(body["transaccion"], "numeroTransaccion");
            JsonObject answer;
            lock (state.Lock)
            {
                var payment = state.Payments.FirstOrDefault(p => p.Response_Code != "205"
                    && (p.Reference == Str(body, "codigoBarras") || p.Keys.Contains(Str(body, "codigoBarras")) || (transaction != null && p.Keys.Contains(transaction))));
                if (payment != null)
                {
                    payment.Response_Code = "205";
                }
                var user = state.UserById(payment?.Client_ID ?? 0);
                answer = new JsonObject
                {
                    ["codigo"] = payment == null ? "06" : "00",
                    ["mensaje"] = state.Error(payment == null ? "06" : "00")?.Error_Description,
                    ["folio"] = payment?.Folio.ToString(Inv),
                    ["detalles"] = new JsonArray(),
                    ["resultado"] = payment == null ? null : new JsonObject
                    {
                        ["fechaHora"] = Date(DateTime.Now),
                        ["numeroCuenta"] = user?.Client_Bank_Reference,
                        ["numeroMovimiento"] = state.NextId().ToString(Inv),
                        ["cliente"] = new JsonObject { ["nombre"] = user?.Client_Alias, ["apellidoPaterno"] = "", ["apellidoMaterno"] = "" }
                    },
                    ["info"] = payment == null ? null : Money(payment.Amount)
                };
            }
            return Results.Text(answer.ToJsonString(Output), "application/json");
        }

        // The customer's bank paying a shown QR ({codigoBarras}, its first field): the processor
        // settles the pending charge and pushes its notification to the device, as it does on a phone.
        public async Task<IResult> Pay(HttpRequest request)
        {
            var body = await JsonNode.ParseAsync(request.Body) as JsonObject;
            JsonObject notice;
            lock (state.Lock)
            {
                var payment = state.Payments.FirstOrDefault(p => p.Response_Code == "" && p.Keys.Contains(Str(body, "codigoBarras") ?? ""));
                if (payment == null)
                {
                    return Results.NotFound();
                }
                payment.Response_Code = "00";
                notice = new JsonObject
                {
                    ["numeroOperacionBanco"] = state.NextId().ToString(Inv),
                    ["referenciaUnica"] = payment.Reference,
                    ["numeroTransaccion"] = payment.Folio.ToString(Inv),
                    ["fechaHoraOperacion"] = Date(DateTime.Now),
                    ["monto"] = Money(payment.Amount),
                    ["idTienda"] = payment.Client_ID.ToString(Inv),
                    ["descripcionFallo"] = null
                };
            }
            BackendServer.Push(notice.ToJsonString(Output));
            return Results.Text(notice.ToJsonString(Output), "application/json");
        }

        // The customer opening a shown Wellario QR (its URL, data = Base64 of {client, reference, ...}):
        // the charge is settled and the processor's notification pushed to the device. The URL comes
        // as the QR holds it, so a '+' of the Base64 arrives read as a space.
        public IResult PayWellario(string data)
        {
            var body = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((data ?? "").Replace(' ', '+')))) as JsonObject;
            JsonObject notice;
            lock (state.Lock)
            {
                var payment = state.Payments.FirstOrDefault(p => p.Response_Code == "" && p.Reference == Str(body, "reference") && p.Client_ID == Int(body, "client"));
                if (payment == null)
                {
                    return Results.NotFound();
                }
                payment.Response_Code = "00";
                notice = new JsonObject
                {
                    ["reference"] = payment.Reference,
                    ["amount"] = payment.Amount,
                    ["response_code"] = "00",
                    ["supplier_folio"] = state.NextId(),
                    ["register_folio"] = payment.Folio,
                    ["mensajeError"] = null
                };
            }
            BackendServer.Push(notice.ToJsonString(Output));
            return Results.Text(notice.ToJsonString(Output), "application/json");
        }

        #region Reading and writing values

        static string Str(JsonNode node, string key)
        {
            var value = (node as JsonObject)?[key];
            if (value == null)
            {
                return null;
            }
            return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        }

        static int Int(JsonNode node, string key) => int.TryParse(Str(node, key), NumberStyles.Any, Inv, out var i) ? i : 0;

        static long Long(JsonNode node, string key) => long.TryParse(Str(node, key), NumberStyles.Any, Inv, out var l) ? l : 0;

        static decimal Dec(JsonNode node, string key) => decimal.TryParse(Str(node, key), NumberStyles.Any, Inv, out var d) ? d : 0;

        static DateTime? Day(string text) =>
            DateTime.TryParse(text, Inv, DateTimeStyles.None, out var d) ? d.Date : null;

        // Sale requests come wrapped in one property, e.g. {"request": {...}} or {"TokaRequest": {...}}.
        static JsonObject Unwrap(JsonObject r) => r.Count == 1 && r.First().Value is JsonObject inner ? inner : r;

        static string Money(decimal d) => d.ToString("0.00", Inv);

        static string Date(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss", Inv);

        static bool InRange(DateTime d, string start, string end) =>
            (Day(start) is not DateTime s || d.Date >= s) && (Day(end) is not DateTime e || d.Date <= e);

        JsonObject ErrorJson(string code)
        {
            var e = state.Error(code);
            return new JsonObject { ["Error_ID"] = e?.Error_ID ?? 0, ["Error_Code"] = code, ["Error_Name"] = e?.Error_Name, ["Error_Description"] = e?.Error_Description };
        }

        // The TransactionResponse the app reads after a sale: responseCode, description,
        // providerFolio and transactionId.
        JsonObject Transaction(string code, Sale sale = null, JsonArray optionalFields = null) => new JsonObject
        {
            ["description"] = state.Error(code)?.Error_Description,
            ["optionalFields"] = optionalFields ?? new JsonArray(),
            ["providerFolio"] = sale?.Folio.ToString(Inv),
            ["responseCode"] = code,
            ["transactionId"] = sale?.Transaction_ID ?? 0
        };

        static JsonObject Field(string name, string value) => new JsonObject { ["name"] = name, ["value"] = value };

        static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());

        // Key/value groups, the shape the app reads for products, balances and transfers.
        static JsonArray Groups<T>(IEnumerable<IGrouping<T, JsonNode>> groups) =>
            Array(groups.Select(g => new JsonObject { ["Key"] = JsonValue.Create(g.Key), ["Value"] = Array(g) }));

        #endregion

        #region Configuration, labels and sign-in

        JsonNode GetConfigurations(JsonObject r)
        {
            var name = Str(r, "Name");
            if (!state.Config_Names.Contains(name))
            {
                return null;
            }
            var host = new Uri(server.BaseUrl).Authority;
            int id = 0;
            return Array(state.Config.Select(c => (JsonNode)new JsonObject
            {
                ["Applicative_ID"] = (++id).ToString(Inv),
                ["Applicative_Name"] = name,
                ["Applicative_Key"] = c.Key,
                ["Applicative_Value"] = c.Value.Replace("{BaseUrl}", server.BaseUrl).Replace("{Host}", host).Replace("{SmtpPort}", server.SmtpPort.ToString(Inv))
            }));
        }

        JsonNode GetLabels(JsonObject r)
        {
            var labels = new JsonArray();
            if (Int(r, "Label_Category_ID") == state.Label_Category_ID && state.Labels.TryGetValue(Int(r, "Language_ID").ToString(Inv), out var texts))
            {
                int id = 0;
                foreach (var label in texts)
                {
                    labels.Add(new JsonObject { ["Label_ID"] = ++id, ["Label_Name"] = label.Key, ["Label_Value"] = label.Value });
                }
            }
            return new JsonObject { ["labels"] = labels };
        }

        // The user record with the error list that LogIn reads: a "00" entry on success, else the
        // entry for wrong credentials ("01") or an inactive user ("02").
        JsonNode GetInformation(JsonObject r)
        {
            var user = state.Authenticate(Str(r, "user"), Str(r, "password"));
            var info = new JsonObject();
            string code = user == null ? "01" : !user.Active ? "02" : "00";
            if (user != null)
            {
                info = new JsonObject
                {
                    ["TT_ID"] = user.TT_ID,
                    ["Parent_ID"] = user.Parent_ID,
                    ["BE_Owner_ID"] = user.BE_Owner_ID,
                    ["BE_Active"] = true,
                    ["Currency_ID"] = user.Currency_ID,
                    ["Contact_ID"] = user.Contact_ID,
                    ["Contact_Active"] = user.Active,
                    ["Template_ID"] = user.Template_ID,
                    ["Language_ID"] = user.Language_ID,
                    ["User_Name"] = user.User_Name,
                    ["User_Email"] = user.User_Email,
                    ["User_Active"] = user.Active,
                    ["Client_ID"] = user.Client_ID,
                    ["Client_Alias"] = user.Client_Alias,
                    ["Client_Active"] = user.Active,
                    ["Schedule_Time_Start"] = user.Schedule_Time_Start,
                    ["Schedule_Time_End"] = user.Schedule_Time_End,
                    ["TZ_ISO_Notation"] = DateTimeOffset.Now.ToString("zzz", Inv),
                    ["Server_TZ_ISO_Notation"] = DateTimeOffset.Now.ToString("zzz", Inv),
                    ["Credit"] = user.IsCredit,
                    ["Cash"] = !user.IsCredit,
                    ["BT_ID"] = 1
                };
            }
            info["Server_Date_Time"] = Date(DateTime.Now);
            info["Error_Codes"] = Array(state.Error_Codes.Select(e => (JsonNode)ErrorJson(e.Error_Code)));
            info["Errors"] = new JsonArray(ErrorJson(code));
            return info;
        }

        JsonNode GetProductsToSell(JsonObject r)
        {
            var user = state.UserById(Int(r, "Client_ID"));
            if (user == null)
            {
                return new JsonArray();
            }
            return Groups(state.ProductsFor(user, Str(r, "Brands")).GroupBy(p => p.SPT_ID, p => (JsonNode)new JsonObject
            {
                ["Brand_Code"] = p.Brand_Code,
                ["Brand_Name"] = p.Brand_Name,
                ["Product_Allias"] = p.Product_Allias,
                ["Product_Code"] = p.Product_Code,
                ["Product_Expiration"] = p.Product_Expiration,
                ["Product_Name"] = p.Product_Name,
                ["PT_ID"] = p.PT_ID,
                ["Public_Price"] = p.Public_Price,
                ["Transaction_Fee"] = p.Transaction_Fee
            }));
        }

        #endregion

        #region Clients, transfers and notifications

        JsonNode GetClientInfo(JsonObject r)
        {
            var user = state.UserById(Int(r, "Client_ID"));
            return user == null ? null : new JsonObject
            {
                ["Client_Info"] = new JsonObject
                {
                    ["Client_Alias"] = user.Client_Alias,
                    ["Client_Type"] = user.Client_Type,
                    ["Client_Bank_Reference"] = user.Client_Bank_Reference
                }
            };
        }

        // The active clients directly below the client, with their balances.
        JsonNode GetChildren(JsonObject r) => new JsonObject
        {
            ["Childrens"] = Array(state.Users.Where(u => u.Parent_ID == Int(r, "Client_ID") && u.Active).Select(u => (JsonNode)new JsonObject
            {
                ["Client_ID"] = u.Client_ID.ToString(Inv),
                ["Client_Alias"] = u.Client_Alias,
                ["Client_Balance"] = Money(u.Balance)
            }))
        };

        // Moves balance from the client to one of its active children: unknown child "08",
        // non-positive amount "03", balance short "05". Answers [{Response_Code,
        // Response_Description}].
        JsonNode BalanceTransfer(JsonObject r)
        {
            var from = state.UserById(Int(r, "Client_ID"));
            var to = state.UserById(Int(r, "Child_ID"));
            decimal amount = Dec(r, "Amount");
            string code = from == null || (Str(r, "User_Login") != null && state.Authenticate(Str(r, "User_Login"), Str(r, "User_Password")) != from) ? "01"
                : to == null || to.Parent_ID != from.Client_ID || !to.Active ? "08"
                : amount <= 0 ? "03"
                : !from.IsCredit && from.Balance < amount ? "05"
                : "00";
            long id = 0;
            if (code == "00")
            {
                from.Balance -= amount;
                to.Balance += amount;
                id = state.NextId();
                state.Transfers.Add(new Transfer { Transaction_ID = id, From_ID = from.Client_ID, To_ID = to.Client_ID, Amount = amount, Notes = Str(r, "Description"), Date = DateTime.Now });
            }
            var description = state.Error(code)?.Error_Description + (code == "00" ? $" {state.Label(1, "LABEL_FOLIO")}: {id}" : "");
            return new JsonArray(new JsonObject { ["Response_Code"] = code, ["Response_Description"] = description });
        }

        // A deposit the client reports from the app, kept pending until it is applied.
        JsonNode RegisterDeposit(JsonObject r)
        {
            var user = state.UserById(Int(r, "Client_ID"));
            decimal amount = Dec(r, "Amount");
            string code = user == null ? "08" : amount <= 0 ? "03" : string.IsNullOrWhiteSpace(Str(r, "Deposit_Folio")) ? "06" : "00";
            if (code == "00")
            {
                state.Deposits.Add(new Deposit
                {
                    Deposit_ID = state.Deposits.Select(d => d.Deposit_ID).DefaultIfEmpty(500).Max() + 1,
                    Transaction_ID = state.NextId(),
                    Client_ID = user.Client_ID,
                    Bank_Name = Str(r, "Bank_Name"),
                    Deposit_Folio = Str(r, "Deposit_Folio"),
                    Description = state.Label(1, "LABEL_REGISTER_EMAIL_TITLE"),
                    Amount = amount,
                    Payment_Date = Day(Str(r, "Payment_Date")) ?? DateTime.Today
                });
            }
            return new JsonArray(new JsonObject { ["Response_Code"] = code, ["Response_Description"] = state.Error(code)?.Error_Description });
        }

        // Keeps the device's push token for the user after checking the credentials.
        JsonNode RegisterToken(JsonObject r)
        {
            var user = state.Authenticate(Str(r, "user"), Str(r, "password"));
            var token = Str(r, "token");
            bool ok = user != null && !string.IsNullOrEmpty(token);
            if (ok)
            {
                state.Tokens[user.Login] = token;
            }
            return new JsonObject { ["Confirmacion"] = ok ? "true" : "false", ["Descripcion"] = state.Error(ok ? "00" : "01")?.Error_Description, ["Token"] = ok ? token : null };
        }

        // The client's notifications, newest first; with a token, only when that token is the
        // one registered for the client.
        JsonNode Notifications(int clientId, string token)
        {
            var user = state.UserById(clientId);
            bool allowed = user != null && (token == null || state.Tokens.GetValueOrDefault(user.Login) == token);
            return Array(state.Notifications.Where(n => allowed && n.Client_ID == clientId).OrderByDescending(n => n.Register_Date).Select(n => (JsonNode)new JsonObject
            {
                ["NL_ID"] = n.NL_ID,
                ["Title"] = n.Title,
                ["Message"] = n.Message,
                ["Image_Url"] = (n.Image_Url ?? "").Replace("{BaseUrl}", server.BaseUrl),
                ["Register_Date"] = Date(n.Register_Date),
                ["Status"] = n.Status
            }));
        }

        // Marks a notification read (status 2, or the status sent); false for an unknown one.
        JsonNode UpdateNotificationStatus(JsonObject r)
        {
            var notification = state.Notifications.FirstOrDefault(n => n.NL_ID == Int(r, "NL_ID"));
            if (notification != null)
            {
                notification.Status = Int(r, "Status") == 0 ? 2 : Int(r, "Status");
            }
            return notification != null;
        }

        #endregion

        #region Reports

        // Today's figures for the client: what was sold, what came in and went out, and the
        // balance the day started with.
        JsonNode GetCurrentBalance(JsonObject r)
        {
            var user = state.UserById(Int(r, "Parent_id"));
            if (user == null)
            {
                return new JsonArray();
            }
            var today = DateTime.Today;
            var sales = state.Sales.Where(s => s.Client_ID == user.Client_ID && s.Date >= today && !s.Reversed).ToList();
            decimal transferIn = state.Transfers.Where(t => t.To_ID == user.Client_ID && t.Date >= today).Sum(t => t.Amount);
            decimal transferOut = state.Transfers.Where(t => t.From_ID == user.Client_ID && t.Date >= today).Sum(t => t.Amount);
            decimal charged = sales.Sum(s => s.Amount + s.Fee);
            var balance = new JsonObject
            {
                ["Balance_Acumulated_Child_Earnings"] = Money(0),
                ["Balance_Child_Earnings"] = Money(0),
                ["Balance_Current"] = Money(user.Balance),
                ["Balance_Date"] = Date(DateTime.Now),
                ["Balance_Discount_Sale"] = Money(charged),
                ["Balance_ID"] = user.Client_ID.ToString(Inv) + today.ToString("yyyyMMdd", Inv),
                ["Balance_Nominal_Sale"] = Money(sales.Sum(s => s.Amount)),
                ["Balance_Start"] = Money(user.Balance + charged - transferIn + transferOut),
                ["Balance_Transfer_In"] = Money(transferIn),
                ["Balance_Transfer_Out"] = Money(transferOut),
                ["Client_Alias"] = user.Client_Alias,
                ["Client_ID"] = user.Client_ID.ToString(Inv)
            };
            return Groups(new[] { (JsonNode)balance }.GroupBy(b => user.Client_ID.ToString(Inv)));
        }

        // A report type stands for the sub-product types sold under it.
        static int[] SptGroup(int spt) => spt switch
        {
            1 => new[] { 1, 18 },
            2 => new[] { 2, 20 },
            _ => new[] { spt }
        };

        string ParentalRoot(User user)
        {
            var path = new List<int>();
            for (var u = user; u != null && !path.Contains(u.Client_ID); u = state.UserById(u.Parent_ID))
            {
                path.Insert(0, u.Client_ID);
            }
            return string.Join("/", path);
        }

        JsonNode GetTransactionsReport(JsonObject r)
        {
            var user = state.UserById(Int(r, "Child_id"));
            var spts = SptGroup(Int(r, "SPT_id"));
            var rows = state.Sales
                .Where(s => user != null && s.Client_ID == user.Client_ID && !s.Reversed && spts.Contains(s.SPT_ID) && InRange(s.Date, Str(r, "StartDate"), Str(r, "EndDate")))
                .OrderBy(s => s.Date)
                .Select(s => (JsonNode)new JsonObject
                {
                    ["Sale_Point"] = user.Client_Alias,
                    ["Name"] = s.Product_Name,
                    ["Folio"] = s.Folio.ToString(Inv),
                    ["Phone"] = s.Reference,
                    ["Brand"] = s.Brand_Name,
                    ["Value"] = Money(s.Amount),
                    ["T_Date"] = Date(s.Date),
                    ["Transaction_ID"] = s.Transaction_ID.ToString(Inv),
                    ["Parental_Root"] = ParentalRoot(user),
                    ["Client_ID"] = user.Client_ID.ToString(Inv),
                    ["Reference"] = s.Reference,
                    ["Product"] = s.Product_Name
                });
            return new JsonObject { ["Table"] = Array(rows) };
        }

        // Sales of the client and the clients below it, one row per client and brand.
        // CreditStatus false leaves credit clients out.
        JsonNode GetSalesReport(JsonObject r)
        {
            var user = state.UserById(Int(r, "Child_id"));
            bool withCredit = Str(r, "CreditStatus") != "false";
            var clients = user == null ? new List<User>() : state.Descendants(user).Where(u => withCredit || !u.IsCredit).ToList();
            var rows = state.Sales
                .Where(s => !s.Reversed && clients.Any(c => c.Client_ID == s.Client_ID) && InRange(s.Date, Str(r, "StartDate"), Str(r, "EndDate")))
                .GroupBy(s => (s.Client_ID, s.Brand_Name))
                .Select(g =>
                {
                    var client = state.UserById(g.Key.Client_ID);
                    return (JsonNode)new JsonObject
                    {
                        ["Client_id"] = client.Client_ID.ToString(Inv),
                        ["Client_alias"] = client.Client_Alias,
                        ["amount"] = Money(g.Sum(s => s.Amount)),
                        ["internal_amount"] = Money(g.Sum(s => s.Amount + s.Fee)),
                        ["CO_Credit"] = client.IsCredit ? "1" : "0",
                        ["Brand_Name"] = g.Key.Brand_Name
                    };
                });
            return new JsonObject { ["Table"] = Array(rows) };
        }

        // Transfers sent by the client, or received by it, grouped by day.
        JsonNode TransfersReport(int clientId, string start, string end, bool received)
        {
            var rows = state.Transfers
                .Where(t => (received ? t.To_ID : t.From_ID) == clientId && InRange(t.Date, start, end))
                .OrderBy(t => t.Date)
                .GroupBy(t => t.Date.ToString("yyyy-MM-dd", Inv), t => (JsonNode)new JsonObject
                {
                    ["Father_Name"] = state.UserById(t.From_ID)?.Client_Alias,
                    ["Name"] = state.UserById(t.To_ID)?.Client_Alias,
                    ["T_Date"] = Date(t.Date),
                    ["T_Amount"] = Money(t.Amount),
                    ["Bank_Name"] = "",
                    ["Deposit_Folio"] = "",
                    ["Deposit_Reference"] = "",
                    ["Deposit_Description"] = t.Notes,
                    ["Transaction_ID"] = t.Transaction_ID.ToString(Inv),
                    ["Transaction_Description"] = state.Label(1, "LABEL_TRANSFER"),
                    ["Product_Type"] = "1"
                });
            return Groups(rows);
        }

        // QR payments collected by the client: status 1 pending settlement, 2 applied to a deposit.
        JsonNode GetPaymentsReport(JsonObject r)
        {
            int status = Int(r, "StatusPayments");
            var user = state.UserById(Int(r, "Client_ID"));
            var rows = state.Payments
                .Where(p => p.Client_ID == user?.Client_ID && p.Response_Code == "00" && (status == 2) == (p.Deposit_ID != 0) && InRange(p.Date, Str(r, "StartDate"), Str(r, "EndDate")))
                .OrderBy(p => p.Date)
                .Select(p => (JsonNode)new JsonObject
                {
                    ["Sale_Point"] = user.Client_Alias,
                    ["Name"] = user.Client_Alias,
                    ["Folio"] = p.Folio.ToString(Inv),
                    ["Value"] = Money(p.Amount),
                    ["T_Date"] = Date(p.Date),
                    ["Transaction_ID"] = p.Transaction_ID.ToString(Inv),
                    ["Parental_Root"] = ParentalRoot(user),
                    ["Client_ID"] = user.Client_ID.ToString(Inv),
                    ["Reference"] = p.Reference,
                    ["Product"] = p.Product_Name,
                    ["Deposit_ID"] = p.Deposit_ID.ToString(Inv)
                });
            return new JsonObject { ["Table"] = Array(rows) };
        }

        // Action "05" answers the deposit itself; "09" answers one row per charge taken from it.
        JsonNode GetDepositByPaymentDate(JsonObject r)
        {
            var deposit = state.Deposits.FirstOrDefault(d => d.Deposit_ID == Int(r, "Deposit_ID")
                && state.Payments.Any(p => p.Deposit_ID == d.Deposit_ID && p.Date.Date == Day(Str(r, "PaymentDate"))));
            var rows = new JsonArray();
            if (deposit != null)
            {
                var user = state.UserById(deposit.Client_ID);
                JsonObject Row(string description, decimal amount) => new JsonObject
                {
                    ["Transaction_ID"] = deposit.Transaction_ID,
                    ["BE_Owner_ID"] = user?.BE_Owner_ID ?? 0,
                    ["Client_ID"] = deposit.Client_ID,
                    ["Client_Alias"] = user?.Client_Alias,
                    ["Parent_ID"] = user?.Parent_ID ?? 0,
                    ["Deposit_ID"] = deposit.Deposit_ID,
                    ["Deposit_Status"] = deposit.Applied,
                    ["Bank_Name"] = deposit.Bank_Name,
                    ["Deposit_Folio"] = deposit.Deposit_Folio,
                    ["Deposit_Import_Amount"] = deposit.Amount,
                    ["Transaction_Sale_Amount"] = amount,
                    ["Transaction_Date"] = Date(deposit.Applied_Date ?? deposit.Payment_Date),
                    ["Parental_Root"] = user == null ? "" : ParentalRoot(user),
                    ["Transaction_Description"] = description,
                    ["Client_Bank_Reference"] = user?.Client_Bank_Reference,
                    ["Parental_Level"] = user == null ? "0" : (ParentalRoot(user).Split('/').Length - 1).ToString(Inv),
                    ["Bank_Account"] = deposit.Bank_Account,
                    ["Payment_Date"] = Date(deposit.Payment_Date)
                };
                if (Str(r, "Action_Code") == "09")
                {
                    foreach (var charge in deposit.Charges)
                    {
                        rows.Add(Row(charge.Description, charge.Amount));
                    }
                }
                else
                {
                    rows.Add(Row(deposit.Description, deposit.Amount));
                }
            }
            return new JsonObject { ["Table"] = rows };
        }

        #endregion

        #region Sales and tickets

        // The checks every sale makes, in order: credentials ("01"), a product of the allowed
        // types ("04"), the product's own rule for reference and amount (its code, usually "06"
        // or "03"), a positive amount that matches a fixed price ("03") and the balance ("05").
        // On success the balance is debited with amount plus fee and the sale is recorded under a
        // new folio.
        (string code, Sale sale) Sell(JsonObject req, int[] spts, string reference, decimal amount, Func<Product, string> check)
        {
            var user = state.Authenticate(Str(req, "UserLogin"), Str(req, "UserPassword"));
            if (user == null || !user.Active || user.Client_ID != Int(req, "ClientID"))
            {
                return ("01", null);
            }
            var product = state.ProductsFor(user).FirstOrDefault(p => p.Product_Code == Str(req, "ProductCode") && spts.Contains(p.SPT_ID));
            if (product == null)
            {
                return ("04", null);
            }
            var error = string.IsNullOrWhiteSpace(reference) ? "06" : check(product);
            if (error != null)
            {
                return (error, null);
            }
            if (amount <= 0 || (product.Public_Price > 0 && amount != product.Public_Price))
            {
                return ("03", null);
            }
            decimal total = amount + product.Transaction_Fee;
            if (!user.IsCredit && user.Balance < total)
            {
                return ("05", null);
            }
            user.Balance -= total;
            var sale = new Sale
            {
                Transaction_ID = state.NextId(),
                Folio = state.NextId(),
                Client_ID = user.Client_ID,
                SPT_ID = product.SPT_ID,
                Product_Code = product.Product_Code,
                Brand_Name = product.Brand_Name,
                Product_Name = product.Product_Name,
                Reference = reference,
                Amount = amount,
                Fee = product.Transaction_Fee,
                Date = DateTime.Now
            };
            state.Sales.Add(sale);
            return ("00", sale);
        }

        static bool Digits(string text, int length) => text.Length == length && text.All(char.IsDigit);

        JsonNode TopUpSale(JsonObject req)
        {
            var (code, sale) = Sell(req, new[] { 1, 18 }, Str(req, "CellNumber"), Dec(req, "ProductAmount"), p => Digits(Str(req, "CellNumber"), 10) ? null : "06");
            return Transaction(code, sale);
        }

        // Products listed under services.verification.codes.plus carry a check digit: the sum of
        // the reference's digits modulo 10.
        string CheckDigit(string productCode, string reference, int parity) =>
            state.Config.GetValueOrDefault("services.verification.codes.plus", "").Split(',').Contains(productCode)
            && reference.Where(char.IsDigit).Sum(c => c - '0') % 10 != parity ? "06" : null;

        // A bill payment needs a known bill for that product and reference; a provider listed
        // under services_fixed_provider_amount takes at most the amount owed (the app offers a
        // partial payment, and an advance one when nothing is owed); an account with pending orders
        // pays one of them, listed as JSON in the reference's "vAdicionales" field as the app sends
        // the chosen one back. The payment lowers what is owed.
        JsonNode BillPaymentSale(JsonObject req)
        {
            var reference = Str(req, "Reference");
            var amount = Dec(req, "ProductAmount");
            var bill = state.Bills.FirstOrDefault(b => b.Product_Code == Str(req, "ProductCode") && b.Reference == reference);
            var order = bill?.Orders?.FirstOrDefault(o => decimal.Parse(o["monto"], Inv) == amount);
            var (code, sale) = Sell(req, new[] { 2, 20 }, reference, amount, p =>
                bill == null ? "06" : bill.Orders != null && order == null ? "03"
                : CheckDigit(p.Product_Code, reference, Int(req, "BillingReferenceParity")) ??
                  (state.Config.GetValueOrDefault("services_fixed_provider_amount", "").Split(',').Contains(p.Product_Code) && bill.Amount > 0 && amount > bill.Amount ? "03" : null));
            if (sale != null)
            {
                bill.Orders?.Remove(order);
                bill.Amount = Math.Max(0, bill.Amount - amount);
            }
            return Transaction(code, sale, sale == null ? null : new JsonArray(Field("nombre", bill.Name), Field("importe", Money(sale.Amount))));
        }

        // An electronic PIN for the phone (and mail) given; the PIN goes back as an optional field
        // and onto the ticket.
        JsonNode VelratraSale(JsonObject req)
        {
            var (code, sale) = Sell(req, new[] { 14 }, Str(req, "CellNumber"), Dec(req, "ProductAmount"), p => Digits(Str(req, "CellNumber"), 10) ? null : "06");
            if (sale != null)
            {
                sale.Email = Str(req, "Email");
                sale.Pin = string.Concat(Enumerable.Range(0, 16).Select(_ => RandomNumberGenerator.GetInt32(10)));
            }
            return Transaction(code, sale, sale == null ? null : new JsonArray(Field("pin", sale.Pin)));
        }

        // A toll tag top-up; tviaSale sells the TeleVía brand ("16") and iaveSale the IAVE ones.
        JsonNode TollSale(JsonObject req, params string[] brands)
        {
            var tag = Str(req, "Tag");
            var (code, sale) = Sell(req, new[] { 5 }, tag, Dec(req, "ProductAmount"), p =>
                !brands.Contains(p.Brand_Code) ? "04" : tag.All(char.IsLetterOrDigit) ? null : "06");
            return Transaction(code, sale);
        }

        // Looks the sale up by client and folio among the types the ticket is for (and by day for
        // the history variants), and answers its text as {"Key": text, "Value": true}; an unknown
        // folio answers a null text and false. A paid QR charge has a bill-payment ticket.
        JsonNode Ticket(JsonObject r)
        {
            var spts = SptGroup(Int(r, "SPT_ID"));
            var day = Day(Str(r, "Date"));
            var sale = state.Sales.FirstOrDefault(s => s.Client_ID == Int(r, "Client_ID") && s.Folio == Long(r, "Supplier_Folio")
                && spts.Contains(s.SPT_ID) && !s.Reversed && (Str(r, "Date") == null || s.Date.Date == day))
                ?? state.Payments.Where(p => p.Client_ID == Int(r, "Client_ID") && p.Folio == Long(r, "Supplier_Folio") && spts.Contains(2)
                    && p.Response_Code == "00" && (Str(r, "Date") == null || p.Date.Date == day))
                .Select(p => new Sale { Folio = p.Folio, Client_ID = p.Client_ID, SPT_ID = 2, Brand_Name = p.Product_Name, Product_Name = "", Reference = p.Reference, Amount = p.Amount, Fee = p.Fee, Date = p.Date })
                .FirstOrDefault();
            return new JsonObject { ["Key"] = sale == null ? null : TicketText(sale, Int(r, "Lang_ID"), Str(r, "Ticket_Name") ?? ""), ["Value"] = sale != null };
        }

        string TicketText(Sale sale, int lang, string ticketName)
        {
            var user = state.UserById(sale.Client_ID);
            string L(string name) => state.Label(lang, name);
            string referenceLabel = sale.SPT_ID == 1 || sale.SPT_ID == 18 || sale.SPT_ID == 14 ? L("LABEL_PHONE") : L("LABEL_REFERENCE");
            if (ticketName.StartsWith("SMS"))
            {
                return $"{sale.Brand_Name} {sale.Reference} ${Money(sale.Amount + sale.Fee)} {L("LABEL_FOLIO")}: {sale.Folio} {Date(sale.Date)}";
            }
            var text = new StringBuilder();
            text.AppendLine(state.Business_Entities.FirstOrDefault(b => b.BE_Owner_ID == user?.BE_Owner_ID)?.Name);
            text.AppendLine(user?.Client_Alias);
            text.AppendLine($"{L("LABEL_DATE")}: {sale.Date.ToString("dd/MM/yyyy HH:mm", Inv)}");
            text.AppendLine($"{L("LABEL_PRODUCT")}: {sale.Brand_Name} {sale.Product_Name}");
            text.AppendLine($"{referenceLabel}: {sale.Reference}");
            if (!string.IsNullOrEmpty(sale.Email))
            {
                text.AppendLine($"{L("LABEL_EMAIL")}: {sale.Email}");
            }
            if (!string.IsNullOrEmpty(sale.Pin))
            {
                text.AppendLine($"PIN: {sale.Pin}");
            }
            text.AppendLine($"{L("LABEL_AMOUNT")}: ${Money(sale.Amount)}");
            if (sale.Fee != 0)
            {
                text.AppendLine($"{L("LABEL_COMMISSION")}: ${Money(sale.Fee)}");
            }
            text.AppendLine($"{L("LABEL_TOTAL")}: ${Money(sale.Amount + sale.Fee)}");
            text.AppendLine($"{L("LABEL_FOLIO")}: {sale.Folio}");
            text.Append("*IVA*\n");
            return text.ToString();
        }

        // A QR charge the client shows to its customer: recorded as pending (no response code)
        // until the payment provider answers through updatePaymentTransaction.
        JsonNode PaymentsSale(JsonObject req)
        {
            var user = state.Authenticate(Str(req, "UserLogin"), Str(req, "UserPassword"));
            var product = user == null ? null : state.ProductsFor(user).FirstOrDefault(p => p.Product_Code == Str(req, "ProductCode") && (p.SPT_ID == 24 || p.SPT_ID == 26));
            decimal amount = Dec(req, "ProductAmount");
            string code = user == null || user.Client_ID != Int(req, "ClientID") ? "01" : product == null ? "04"
                : string.IsNullOrWhiteSpace(Str(req, "Reference")) ? "06" : amount <= 0 ? "03" : "00";
            if (code != "00")
            {
                return Transaction(code);
            }
            var payment = new Payment
            {
                Transaction_ID = state.NextId(),
                Folio = state.NextId(),
                Client_ID = user.Client_ID,
                Product_Code = product.Product_Code,
                Product_Name = product.Product_Name,
                Reference = Str(req, "Reference"),
                Amount = amount,
                Fee = Dec(req, "TransactionFee"),
                Date = DateTime.Now,
                Keys = (req["OptionalFields"] as JsonArray ?? new JsonArray()).Select(f => Str(f, "value")).Where(v => !string.IsNullOrEmpty(v)).ToList()
            };
            state.Payments.Add(payment);
            var answer = Transaction("00", optionalFields: new JsonArray(Field("Register_Folio", payment.Folio.ToString(Inv)), Field("Register_Date", Date(payment.Date))));
            answer["providerFolio"] = payment.Folio.ToString(Inv);
            answer["transactionId"] = payment.Transaction_ID;
            return answer;
        }

        // Sets the outcome of a pending QR charge found by reference (and folio when sent): "00"
        // paid, any other code (such as "205", cancelled) closes it unpaid. A charge that is not
        // pending answers "06".
        JsonNode UpdatePaymentTransaction(JsonObject r)
        {
            var payment = state.Payments.FirstOrDefault(p => p.Response_Code == "" && p.Reference == Str(r, "Reference")
                && (Long(r, "Register_Folio") == 0 || p.Folio == Long(r, "Register_Folio")));
            if (payment == null)
            {
                return Transaction("06");
            }
            payment.Response_Code = Str(r, "Response_Code") ?? "";
            if (Dec(r, "Amount") > 0)
            {
                payment.Amount = Dec(r, "Amount");
            }
            var answer = Transaction("00");
            answer["providerFolio"] = payment.Folio.ToString(Inv);
            answer["transactionId"] = payment.Transaction_ID;
            return answer;
        }

        // Validates a bill reference: the bill must exist for that product, with its check digit
        // where the product has one. The answer carries the debtor's name, address and amount due
        // as optional fields.
        JsonNode GetBPReference(JsonObject r)
        {
            var user = state.Users.FirstOrDefault(u => string.Equals(u.Login, Str(r, "User_Login"), StringComparison.OrdinalIgnoreCase));
            var bill = state.Bills.FirstOrDefault(b => b.Product_Code == Str(r, "Product_Code") && b.Reference == Str(r, "Reference")
                && CheckDigit(b.Product_Code, b.Reference, Int(r, "Billing_Reference_Parity")) == null);
            string code = user == null ? "01" : bill == null ? "06" : "00";
            return new JsonObject
            {
                ["errorId"] = code == "00" ? "0" : code,
                ["providerFolio"] = code == "00" ? state.NextId().ToString(Inv) : null,
                ["transactionId"] = "0",
                ["brandFolio"] = bill?.Reference,
                ["responseCode"] = code,
                ["optionalFields"] = bill == null ? new JsonArray() : bill.Orders != null ? new JsonArray(Field("nombre", bill.Name), Field("vAdicionales", JsonSerializer.Serialize(bill.Orders)))
                    : new JsonArray(Field("nombre", bill.Name), Field("direccion", bill.Address), Field("importe", Money(bill.Amount)))
            };
        }

        JsonNode GetTokaReference(JsonObject r)
        {
            var account = state.Toka_Accounts.FirstOrDefault(a => a.Reference == Str(Unwrap(r), "Reference"));
            return new JsonObject
            {
                ["errorId"] = account == null ? "06" : "0",
                ["providerFolio"] = null,
                ["transactionId"] = "0",
                ["brandFolio"] = account?.Reference,
                ["responseCode"] = account == null ? "06" : "00",
                ["optionalFields"] = account == null ? new JsonArray() : new JsonArray(Field("nombre", account.Name), Field("saldo", Money(account.Balance)))
            };
        }

        // Cash-in: the client takes cash and loads it onto the wallet, so its balance pays the
        // deposit plus fee. Cash-out: the wallet pays the client, whose balance is credited with
        // the deposit less the fee.
        JsonNode Toka(JsonObject req, bool cashIn)
        {
            var account = state.Toka_Accounts.FirstOrDefault(a => a.Reference == Str(req, "Reference"));
            decimal deposit = Dec(req, "DepositAmount");
            if (!cashIn && account != null && account.Balance < deposit)
            {
                return Transaction("05");
            }
            var (code, sale) = Sell(req, new[] { cashIn ? 22 : 23 }, Str(req, "Reference"), deposit, p => account == null ? "06" : null);
            if (sale != null)
            {
                var user = state.UserById(sale.Client_ID);
                if (!cashIn)
                {
                    // Sell debited amount plus fee; a cash-out credits the amount instead.
                    user.Balance += 2 * sale.Amount;
                    sale.Amount = -sale.Amount;
                }
                account.Balance += cashIn ? deposit : -deposit;
            }
            return Transaction(code, sale);
        }

        #endregion
    }
}
