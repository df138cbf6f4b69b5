/*
 * Groups Transfers under a string key, in the Key/Value shape of a KeyValuePair.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models {
    public class TransfersDictionary {
        public string Key { get; set; }
        public List<Transfers> Value { get; set; }

    }
}
