/*
 * One day entry, held as a single value string.
 */
namespace XamarinTordaRioApp.Models {
    public class ListDays {
        public string dayValue { get; set; }
    }
}
