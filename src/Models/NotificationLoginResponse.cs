/*
 * Login reply holding a confirmation, a description and a token, all as strings.
 */
namespace XamarinTordaRioApp.Models
{
    // notificaicion response login request
    public class NotificationLoginResponse
    {
        public string Confirmacion { get; set; }
        public string Descripcion { get; set; }
        public string Token { get; set; }
    }



}
