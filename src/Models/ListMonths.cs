/*
 * One month entry as a pair of value and text strings.
 */
namespace XamarinTordaRioApp.Models {
    public class ListMonths {
        public string monthValue { get; set; }
        public string monthText { get; set; }
    }
}
