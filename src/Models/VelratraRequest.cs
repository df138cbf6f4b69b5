/*
 * Data object for one request: identifiers, currency, device fields (IMEI, MAC, trace IP and
 * port), product code and amount, and login and password.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// IExtensibleDataObject gives the data contract serializer ExtensionData to keep unrecognised
    /// members across a round trip.
    /// </summary>
    public class VelratraRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        public int BEOwnerID { get; set; }
        public string CellNumber { get; set; }
        public int ClientID { get; set; }
        public int CurrencyID { get; set; }
        public string Email { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
        public string IMEI { get; set; }
        public string MACAddress { get; set; }
        public int ParentID { get; set; }
        public double ProductAmount { get; set; }
        public string ProductCode { get; set; }
        public string STraceIP { get; set; }
        public int STracePort { get; set; }
        public int TTID { get; set; }
        public string UserLogin { get; set; }
        public string UserPassword { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
