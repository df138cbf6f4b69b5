/*
 * Holds the Childrens list of client rows as a settable property.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models {
    public class ListClients {
        public List <ListClientsValues> Childrens { get; set; }
    }
}
