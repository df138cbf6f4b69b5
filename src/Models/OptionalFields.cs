/*
 * A name/value string pair that also keeps unknown data-contract members in ExtensionData and
 * exposes a PropertyChanged event for binding.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace XamarinTordaRioApp.Models {
    public class OptionalFields : IExtensibleDataObject, INotifyPropertyChanged {
        public ExtensionDataObject ExtensionData { get; set; }
        public string name { get; set; }
        public string value { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
