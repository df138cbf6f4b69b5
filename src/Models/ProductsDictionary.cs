/*
 * Maps an integer key to a list of product entries. Each entry's JsonProperty attributes pin its
 * JSON names to the current property names, so renaming a property in code leaves the wire format
 * unchanged.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models {
    public class ProductsDicValueResponse {
        public ProductsDicValueResponse() {

        }
        [JsonProperty("Brand_Code")]
        public string Brand_Code { get; set; }
        [JsonProperty("Brand_Name")]
        public string Brand_Name { get; set; }
        [JsonProperty("Product_Allias")]
        public string Product_Allias { get; set; }
        [JsonProperty("Product_Code")]
        public string Product_Code { get; set; }
        [JsonProperty("Product_Expiration")]
        public int Product_Expiration { get; set; }
        [JsonProperty("Product_Name")]
        public string Product_Name { get; set; }
        [JsonProperty("PT_ID")]
        public int PT_ID { get; set; }
        /// <summary>
        /// Public_Price and Transaction_Fee are decimals, so sums of money keep exact cents.
        /// </summary>
        [JsonProperty("Public_Price")]
        public decimal Public_Price { get; set; }
        [JsonProperty("Transaction_Fee")]
        public decimal Transaction_Fee { get; set; }
    }

    /// <summary>
    /// Its Key and Value members match the shape of a KeyValuePair, so a list of these can stand
    /// for a keyed product catalogue.
    /// </summary>
    public class ProductsDictionary {
        public int Key { get; set; }
        public List<ProductsDicValueResponse> Value { get; set; }
    }
}
