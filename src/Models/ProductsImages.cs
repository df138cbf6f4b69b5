/*
 * Pairs a name with the raw image bytes kept in Source.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Models
{
    public class ProductsImages
    {
        public string name { get; set; }
        public byte[] Source { get; set; }
    }
}
