/*
 * Plain data holder for a user record: identifiers for user, client, parent, owner, currency,
 * language and template, active flags, schedule and time-zone text, credit and cash flags, and
 * lists of error codes and errors.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class UserInformation
    {
        public int TT_ID { get; set; }
        public int Parent_ID { get; set; }
        public int BE_Owner_ID { get; set; }
        public bool BE_Active { get; set; }
        public int Currency_ID { get; set; }
        public int Contact_ID { get; set; }
        public bool Contact_Active { get; set; }
        public int Template_ID { get; set; }
        public int Language_ID { get; set; }
        public string User_Name { get; set; }
        public string User_Email { get; set; }
        public bool User_Active { get; set; }
        public int Client_ID { get; set; }
        public string Client_Alias { get; set; }
        public bool Client_Active { get; set; }
        /// <summary>
        /// Times and the server date stay raw strings, so comparisons need parsing; ordinal
        /// comparison matches time order only for fixed-width text.
        /// </summary>
        public string Schedule_Time_Start { get; set; }
        public string Schedule_Time_End { get; set; }
        public string Server_Date_Time { get; set; }
        public int CLC_Sale { get; set; }
        public string TZ_ISO_Notation { get; set; }
        public string Server_TZ_ISO_Notation { get; set; }
        public bool Credit { get; set; }
        public bool Cash { get; set; }
        public int BT_ID { get; set; }
        public List<ErrorCode> Error_Codes { get; set; }
        public List<Error> Errors { get; set; }
    }
}
