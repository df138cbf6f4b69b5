/*
 * One client row: ID, alias and balance, each kept as a string.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListClientsValues
    {
        public string Client_ID { get; set; }
        public string Client_Alias { get; set; }
        public string Client_Balance { get; set; }

    }
}
