/*
 * Deposit record with numeric identifiers, decimal amounts and text dates, held in plain
 * properties with no logic.
 */
using System;

namespace XamarinTordaRioApp.Models
{
    public class Deposits
    {
        /// <summary>
        /// Transaction_ID is 64-bit while the other identifiers are 32-bit, so it can hold values
        /// beyond the int range.
        /// </summary>
        public System.Int64 Transaction_ID { get; set; }
        public System.Int32 BE_Owner_ID { get; set; }
        public System.Int32 Client_ID { get; set; }
        public string Client_Alias { get; set; }
        public System.Int32 Parent_ID { get; set; }
        public int Deposit_ID { get; set; }
        public bool Deposit_Status { get; set; }
        public string Bank_Name { get; set; }
        public string Deposit_Folio { get; set; }
        /// <summary>
        /// Amounts are decimal and hold base-ten values such as 0.10 exactly, unlike the double
        /// amounts in the sale models.
        /// </summary>
        public decimal Deposit_Import_Amount { get; set; }
        public decimal Transaction_Sale_Amount { get; set; }
        /// <summary>
        /// Dates stay as strings; nothing here parses them or checks their format.
        /// </summary>
        public string Transaction_Date { get; set; }
        public string Parental_Root { get; set; }
        public string Transaction_Description { get; set; }
        public string Client_Bank_Reference { get; set; }
        public string Parental_Level { get; set; }
        public string Bank_Account { get; set; }
        public string Payment_Date { get; set; }
    }
}
