/*
 * Toll payment request carrying account, device and login data like the other request classes,
 * plus Tag and Dv strings, but without fee, folio, date or optional fields.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace XamarinTordaRioApp.Models
{
    public class RedesPeajeRequest : IExtensibleDataObject, INotifyPropertyChanged
    {

        public int TTID { get; set; }

        public int BEOwnerID { get; set; }

        public int ParentID { get; set; }

        public int ClientID { get; set; }

        public string ProductCode { get; set; }

        public double ProductAmount { get; set; }

        public int CurrencyID { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Tag and Dv travel as strings beside Reference; nothing here checks their format.
        /// </summary>
        public string Tag { get; set; }

        public string Dv { get; set; }

        public string MACAddress { get; set; }

        public string IMEI { get; set; }

        public string STraceIP { get; set; }

        public int STracePort { get; set; }

        public string UserLogin { get; set; }

        public string UserPassword { get; set; }
        /// <summary>
        /// Lets a data-contract serializer keep members it has no property for, so they survive a
        /// round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
