/*
 * Models for service payments: a sale as built in the app, the payment rows it collects, a
 * response carrying folios and codes, and a bill payment request. All are plain property bags with
 * no logic.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class SaleServices
    {
        public string strReference { get; set; }
        public double dbAmount { get; set; }
        public double dbSubTotal { get; set; }
        public string strProductCode { get; set; }
        public double dbFee { get; set; }
        public int intCodeVerification { get; set; }
        public int intSptID { get; set; }
        public string producto { get; set; }
        public List<OptionalFields> optionalFields { get; set; }
        /// <summary>
        /// A public field, not a property, initialised to an empty list so rows can be added at
        /// once, while optionalFields stays null until assigned. Newtonsoft.Json serializes public
        /// fields by default, so this list appears in the output as well.
        /// </summary>
        public List<Payment> payList = new List<Payment>();
    }

    public class Payment
    {
        public string pedido { get; set; }
        /// <summary>
        /// Amount and date are held as strings here, not as numbers.
        /// </summary>
        public string monto { get; set; }
        public string fecha { get; set; }
    }

    /// <summary>
    /// Every member is text, including the codes and identifiers.
    /// </summary>
    public class bpReferenceResponse
    {
        public string errorId { get; set; }
        public string providerFolio { get; set; }
        public string transactionId { get; set; }
        public string brandFolio { get; set; }
        public string responseCode { get; set; }
        public List<OptionalFields> optionalFields { get; set; }
    }

    /// <summary>
    /// Same members as the other sale request model, which additionally carries DepositAmount.
    /// </summary>
    public class billPaymentRequest
    {
        public int TTID { get; set; }
        public int BEOwnerID { get; set; }
        public int ParentID { get; set; }
        public int ClientID { get; set; }
        public string ProductCode { get; set; }
        public int CurrencyID { get; set; }
        public int STracePort { get; set; }
        public double ProductAmount { get; set; }
        public string Reference { get; set; }
        public string MACAddress { get; set; }
        public string IMEI { get; set; }
        public string STraceIP { get; set; }
        public string UserLogin { get; set; }
        public string UserPassword { get; set; }
        public int BillingReferenceParity { get; set; }
        public double TransactionFee { get; set; }
        public List<OptionalFields> OptionalFields { get; set; }
    }
}
