/*
 * Request body for a service sale, holding identity, device, trace, credential and amount values
 * plus optional fields. It matches billPaymentRequest member for member and adds DepositAmount.
 * Nothing here validates or computes values.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class TokaRequest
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
        public double DepositAmount { get; set; }
        /// <summary>
        /// Null until assigned; nothing initialises it.
        /// </summary>
        public List<OptionalFields> OptionalFields { get; set; }
    }
}
