/*
 * Shapes for configuration and balance data. The balance class maps each member to a JSON name
 * through Newtonsoft.Json attributes, and the dictionary class pairs a key with a list of
 * balances.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// No access modifier, so it is internal to its assembly; it holds four string values.
    /// </summary>
    class Config
    {
        public string Applicative_ID { get; set; }
        public string Applicative_Name { get; set; }
        public string Applicative_Key { get; set; }
        public string Applicative_Value { get; set; }
    }

    public class CurrentBalance
    {
        /// <summary>
        /// Each JsonProperty name equals its property name, so it pins the JSON key even if the
        /// property is renamed. Every value, amounts and dates included, is a string, so callers
        /// parse numbers themselves.
        /// </summary>
        [JsonProperty("Balance_Acumulated_Child_Earnings")]
        public string Balance_Acumulated_Child_Earnings { get; set; }

        [JsonProperty("Balance_Child_Earnings")]
        public string Balance_Child_Earnings { get; set; }

        [JsonProperty("Balance_Current")]
        public string Balance_Current { get; set; }

        [JsonProperty("Balance_Date")]
        public string Balance_Date { get; set; }

        [JsonProperty("Balance_Discount_Sale")]
        public string Balance_Discount_Sale { get; set; }

        [JsonProperty("Balance_ID")]
        public string Balance_ID { get; set; }

        [JsonProperty("Balance_Nominal_Sale")]
        public string Balance_Nominal_Sale { get; set; }

        [JsonProperty("Balance_Start")]
        public string Balance_Start { get; set; }

        [JsonProperty("Balance_Transfer_In")]
        public string Balance_Transfer_In { get; set; }

        [JsonProperty("Balance_Transfer_Out")]
        public string Balance_Transfer_Out { get; set; }

        [JsonProperty("Client_Alias")]
        public string Client_Alias { get; set; }

        [JsonProperty("Client_ID")]
        public string Client_ID { get; set; }
    }

    /// <summary>
    /// Key and list pair; Value holds all balances filed under one key.
    /// </summary>
    public class CurrentBalanceDictionary
    {
        public string Key { get; set; }
        public List<CurrentBalance> Value { get; set; }
    }
}
