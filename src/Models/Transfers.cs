/*
 * One transfer row with every field a string; JsonProperty attributes fix each JSON name to the
 * current property name, so renaming a property in code keeps the wire format.
 */
using Newtonsoft.Json;

namespace XamarinTordaRioApp.Models
{
    public class Transfers
    {

        public Transfers() { }


        [JsonProperty("Father_Name")]
        public string Father_Name { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("T_Date")]
        public string T_Date { get; set; }
        /// <summary>
        /// Amount and date are strings, so sorting or summing needs parsing first.
        /// </summary>
        [JsonProperty("T_Amount")]
        public string T_Amount { get; set; }
        [JsonProperty("Bank_Name")]
        public string Bank_Name { get; set; }

        [JsonProperty("Deposit_Folio")]
        public string Deposit_Folio { get; set; }
        [JsonProperty("Deposit_Reference")]
        public string Deposit_Reference { get; set; }
        [JsonProperty("Deposit_Description")]
        public string Deposit_Description { get; set; }
        [JsonProperty("Transaction_ID")]
        public string Transaction_ID { get; set; }
        [JsonProperty("Transaction_Description")]
        public string Transaction_Description { get; set; }
        [JsonProperty("Product_Type")]
        public string Product_Type { get; set; }


    }
}
