/*
 * Request body made of two text values, with no logic.
 */
namespace XamarinTordaRioApp.Models
{
    public class EncryptMiratixRequest
    {
        public string referenciaUnica { get; set; }
        public string numeroTransaccion { get; set; }
    }
}
