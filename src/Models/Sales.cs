/*
 * One sales row per client: ID, alias, brand, amount, internal amount and CO_Credit, all stored as
 * strings, so totals need parsing first.
 */
namespace XamarinTordaRioApp.Models
{
    //The sales
    public class Sales
    {
        public Sales() { }

        public string Client_id { get; set; }
        public string Client_alias { get; set; }
        public string amount { get; set; }
        public string internal_amount { get; set; }
        public string CO_Credit { get; set; }
        public string Brand_Name { get; set; }
    }
}
