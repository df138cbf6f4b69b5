/*
 * Holds a unique reference and a confirmation text, both as strings.
 */
namespace XamarinTordaRioApp.Models
{
    public class EncryptMiratixResponse
    {
        public string referenciaUnica { get; set; }
        public string Confirmacion { get; set; }
    }
}
