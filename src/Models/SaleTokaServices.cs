/*
 * Holds one service sale as built in the app: text identifiers, an amount, subtotal and fee as
 * double, a reference parity number and optional fields, with no logic.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class SaleTokaServices
    {
        public string strReference { get; set; }
        public string strName { get; set; }
        public string strUser { get; set; }
        public double dbAmount { get; set; }
        public double dbSubTotal { get; set; }
        public string strProductCode { get; set; }
        public double dbFee { get; set; }
        public int intReferenceParity { get; set; }
        public List<OptionalFields> optionalFields { get; set; }
    }
}
