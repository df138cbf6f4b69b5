/*
 * Describes one payment row with every value held as a string, and can nest a second Payments
 * record in Deposit.
 */
namespace XamarinTordaRioApp.Models
{
    public class Payments
    {
        public Payments() { }



        public string Sale_Point { get; set; }
        public string Name { get; set; }
        public string Folio { get; set; }
        public string Value { get; set; }
        public string T_Date { get; set; }
        public string Transaction_ID { get; set; }
        public string Parental_Root { get; set; }
        public string Client_ID { get; set; }

        public string Reference { get; set; }
        public string Product { get; set; }
        public string Deposit_ID { get; set; }
        public string Deposit_Header { get; set; }
        /// <summary>
        /// Self-referential: a Deposit can hold its own Deposit, so code walking the chain stops
        /// when it reaches null.
        /// </summary>
        public Payments Deposit { get; set; }
    }
}
