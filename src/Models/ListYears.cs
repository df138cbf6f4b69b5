/*
 * One year entry, held as a single value string.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListYears
    {
        public string yearValue { get; set; }
    }
}
