/*
 * Stand-in for the app's backend, which cannot be had here: the state that the replacement keeps
 * in memory. It is seeded from data.json (users with password and balance, products, bills,
 * configuration, languages and labels, error codes, past sales, transfers, deposits, payments and
 * notifications) and then changed only by the requests that the app posts. Every answer is
 * computed from these lists; nothing is written back to the seed file.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TordaRioBackend
{
    public class User
    {
        public int Client_ID { get; set; }
        public int Parent_ID { get; set; }
        public int BE_Owner_ID { get; set; }
        public int TT_ID { get; set; }
        public int Currency_ID { get; set; }
        public int Contact_ID { get; set; }
        public int Template_ID { get; set; }
        public int Language_ID { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string User_Name { get; set; }
        public string User_Email { get; set; }
        public string Client_Alias { get; set; }
        // "Cash" clients sell against their balance; "Credit" clients may go below zero.
        public string Client_Type { get; set; }
        public string Client_Bank_Reference { get; set; }
        public bool Active { get; set; } = true;
        public string Schedule_Time_Start { get; set; }
        public string Schedule_Time_End { get; set; }
        public decimal Balance { get; set; }
        // Sub-product types this client may sell; empty means all.
        public List<int> SPT_IDs { get; set; } = new List<int>();
        public bool IsCredit => string.Equals(Client_Type, "Credit", StringComparison.OrdinalIgnoreCase);
    }

    public class Product
    {
        public int SPT_ID { get; set; }
        public int PT_ID { get; set; } = 1;
        public string Brand_Code { get; set; }
        public string Brand_Name { get; set; }
        public string Product_Code { get; set; }
        public string Product_Allias { get; set; }
        public string Product_Name { get; set; }
        // Zero means the amount is chosen at sale time; otherwise the sale must pay exactly this.
        public decimal Public_Price { get; set; }
        public decimal Transaction_Fee { get; set; }
        public int Product_Expiration { get; set; }
    }

    public class ErrorCode
    {
        public int Error_ID { get; set; }
        public string Error_Code { get; set; }
        public string Error_Name { get; set; }
        public string Error_Description { get; set; }
    }

    public class Bill
    {
        public string Product_Code { get; set; }
        public string Reference { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        // Amount still owed; a payment lowers it.
        public decimal Amount { get; set; }
        // Pending orders (pedido, monto, fecha) of an account that pays by order; paying one removes it.
        public List<Dictionary<string, string>> Orders { get; set; }
    }

    public class TokaAccount
    {
        public string Reference { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
    }

    public class Sale
    {
        public long Transaction_ID { get; set; }
        public long Folio { get; set; }
        public int Client_ID { get; set; }
        public int SPT_ID { get; set; }
        public string Product_Code { get; set; }
        public string Brand_Name { get; set; }
        public string Product_Name { get; set; }
        public string Reference { get; set; }
        public string Email { get; set; }
        // The electronic PIN a Velratra sale delivers.
        public string Pin { get; set; }
        public decimal Amount { get; set; }
        public decimal Fee { get; set; }
        public DateTime Date { get; set; }
        public bool Reversed { get; set; }
    }

    public class Transfer
    {
        public long Transaction_ID { get; set; }
        public int From_ID { get; set; }
        public int To_ID { get; set; }
        public decimal Amount { get; set; }
        public string Notes { get; set; }
        public DateTime Date { get; set; }
    }

    public class Charge
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class Deposit
    {
        public int Deposit_ID { get; set; }
        public long Transaction_ID { get; set; }
        public int Client_ID { get; set; }
        public string Bank_Name { get; set; }
        public string Bank_Account { get; set; }
        public string Deposit_Folio { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime Payment_Date { get; set; }
        public DateTime? Applied_Date { get; set; }
        public List<Charge> Charges { get; set; } = new List<Charge>();
        public bool Applied => Applied_Date != null;
    }

    public class Payment
    {
        public long Transaction_ID { get; set; }
        public long Folio { get; set; }
        public int Client_ID { get; set; }
        public string Product_Code { get; set; }
        public string Product_Name { get; set; }
        public string Reference { get; set; }
        public decimal Amount { get; set; }
        public decimal Fee { get; set; }
        public DateTime Date { get; set; }
        // "00" paid, "205" cancelled, empty while the customer has not paid yet.
        public string Response_Code { get; set; } = "";
        // Settlement deposit; zero while the payment is still pending.
        public int Deposit_ID { get; set; }
        // Other values the charge was registered with (encrypted reference, transaction number),
        // by which the provider may name it.
        public List<string> Keys { get; set; } = new List<string>();
    }

    public class Notification
    {
        public int NL_ID { get; set; }
        public int Client_ID { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Image_Url { get; set; }
        public DateTime Register_Date { get; set; }
        // 1 unread, 2 read.
        public int Status { get; set; } = 1;
    }

    public class BusinessEntity
    {
        public int BE_Owner_ID { get; set; }
        public string Name { get; set; }
    }

    public class State
    {
        // Every configuration name that the app may ask for gets the same entries.
        public List<string> Config_Names { get; set; } = new List<string>();
        public Dictionary<string, string> Config { get; set; } = new Dictionary<string, string>();
        public int Label_Category_ID { get; set; }
        // Language ID → label name → text.
        public Dictionary<string, Dictionary<string, string>> Labels { get; set; } = new Dictionary<string, Dictionary<string, string>>();
        public List<ErrorCode> Error_Codes { get; set; } = new List<ErrorCode>();
        public List<BusinessEntity> Business_Entities { get; set; } = new List<BusinessEntity>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Bill> Bills { get; set; } = new List<Bill>();
        public List<TokaAccount> Toka_Accounts { get; set; } = new List<TokaAccount>();
        public List<Sale> Sales { get; set; } = new List<Sale>();
        public List<Transfer> Transfers { get; set; } = new List<Transfer>();
        public List<Deposit> Deposits { get; set; } = new List<Deposit>();
        public List<Payment> Payments { get; set; } = new List<Payment>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        // Push tokens registered per login.
        public Dictionary<string, string> Tokens { get; set; } = new Dictionary<string, string>();

        [JsonIgnore] public readonly object Lock = new object();
        long lastId;

        public static State Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
            var state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), options);
            state.lastId = new[] { 100000L }
                .Concat(state.Sales.Select(s => Math.Max(s.Folio, s.Transaction_ID)))
                .Concat(state.Transfers.Select(t => t.Transaction_ID))
                .Concat(state.Deposits.Select(d => d.Transaction_ID))
                .Concat(state.Payments.Select(p => Math.Max(p.Folio, p.Transaction_ID))).Max();
            return state;
        }

        // Folios and transaction IDs come from one counter, so a folio never repeats.
        public long NextId() => ++lastId;

        public User UserById(int id) => Users.FirstOrDefault(u => u.Client_ID == id);

        public User Authenticate(string login, string password) =>
            Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase) && u.Password == password);

        public ErrorCode Error(string code) => Error_Codes.FirstOrDefault(e => e.Error_Code == code);

        public string Label(int languageId, string name) =>
            Labels.TryGetValue(languageId.ToString(), out var labels) && labels.TryGetValue(name, out var text) ? text : name;

        // Products the client may sell: the type is allowed for the client and the brand is in the
        // app's brand list when one is sent.
        public IEnumerable<Product> ProductsFor(User user, string brands = null)
        {
            var brandList = (brands ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return Products.Where(p => (user.SPT_IDs.Count == 0 || user.SPT_IDs.Contains(p.SPT_ID))
                && (brandList.Length == 0 || brandList.Contains(p.Brand_Code)));
        }

        // The client and everyone below it.
        public List<User> Descendants(User user)
        {
            var result = new List<User> { user };
            for (int i = 0; i < result.Count; i++)
            {
                result.AddRange(Users.Where(u => u.Parent_ID == result[i].Client_ID && !result.Contains(u)));
            }
            return result;
        }
    }
}
