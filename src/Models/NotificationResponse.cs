/*
 * A reply with a confirmation and a description, both strings, and no token.
 */
namespace XamarinTordaRioApp.Models
{
    public class NotificationResponse
    {
        public string Confirmacion { get; set; }
        public string Descripcion { get; set; }
    }
}
