/*
 * One transaction row with sale point, name, folio, phone, brand, value, date, IDs, reference and
 * product, all as strings, so amounts and dates need parsing before arithmetic or sorting.
 */
namespace XamarinTordaRioApp.Models
{
    public class Transactions
    {
        public Transactions() { }

        public string Sale_Point { get; set; }
        public string Name { get; set; }
        public string Folio { get; set; }
        public string Phone { get; set; }
        public string Brand { get; set; }
        public string Value { get; set; }
        public string T_Date { get; set; }
        public string Transaction_ID { get; set; }
        public string Parental_Root { get; set; }
        public string Client_ID { get; set; }
        public string Reference { get; set; }
        public string Product { get; set; }
    }
}
