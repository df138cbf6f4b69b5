/*
 * One account row with value, amount, account and date, all held as strings, with no JSON
 * attributes applied.
 */
using Newtonsoft.Json;

namespace XamarinTordaRioApp.Models {
    public class ListAccountsOriflame {
        public string itemValue { get; set; }
        public string itemAmount { get; set; }
        public string itemAccount { get; set; }
        public string itemDate { get; set; }
    }
}
