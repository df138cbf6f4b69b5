/*
 * Report row with the same string fields as Payments plus T_Hour for the time; its nested deposit
 * is a Payments, not a PaymentsReport.
 */
namespace XamarinTordaRioApp.Models {
    public class PaymentsReport {
        public PaymentsReport() { }
        public string Sale_Point { get; set; }
        public string Name { get; set; }
        public string Folio { get; set; }
        public string Value { get; set; }
        public string T_Date { get; set; }
        public string T_Hour { get; set; }

        public string Transaction_ID { get; set; }
        public string Parental_Root { get; set; }
        public string Client_ID { get; set; }

        public string Reference { get; set; }
        public string Product { get; set; }
        public string Deposit_Header { get; set; }
        public string Deposit_ID { get; set; }
        /// <summary>
        /// Named Deposito here but Deposit in Payments, so the JSON keys differ between the two
        /// classes.
        /// </summary>
        public Payments Deposito { get; set; }
    }

}
