/*
 * Client alias, type and bank reference strings, nested one level under a Client_Info member.
 */
namespace XamarinTordaRioApp.Models
{
    public class ClientInfo
    {
        public ClientInfoValues Client_Info { get; set; }
    }

    public class ClientInfoValues
    {
        public string Client_Alias { get; set; }
        public string Client_Type { get; set; }
        public string Client_Bank_Reference { get; set; }
    }
}
