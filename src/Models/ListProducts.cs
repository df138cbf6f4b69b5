/*
 * A pair of strings, itemValue and itemText, for one product list item.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListProducts
    {
        public string itemValue { get; set; }
        public string itemText { get; set; }
    }
}
