/*
 * Transaction reply with description, provider folio and response code strings and a long
 * transactionId; ExtensionData keeps members a data-contract serializer cannot map.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace XamarinTordaRioApp.Models
{
    public class TransactionResponse : IExtensibleDataObject, INotifyPropertyChanged
    {
        public string description { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// An array here, unlike the List&lt;OptionalFields&gt; used by the other classes.
        /// </summary>
        public OptionalFields[] optionalFields { get; set; }
        public string providerFolio { get; set; }
        public string responseCode { get; set; }
        public long transactionId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
