/*
 * Reply with an error ID, provider, transaction and brand folios and a response code, all strings,
 * plus extra name/value pairs.
 */
using System.Collections.Generic;


namespace XamarinTordaRioApp.Models {
    public class tokaReferenceResponse {
        public string errorId { get; set; }
        public string providerFolio { get; set; }
        public string transactionId { get; set; }
        public string brandFolio { get; set; }
        public string responseCode { get; set; }
        public List<OptionalFields> optionalFields { get; set; }
    }
}
