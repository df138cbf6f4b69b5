/*
 * Title and value string pair with no logic.
 */
namespace XamarinTordaRioApp.Models
{
    public class Balance
    {
        public string Title { get; set; }
        public string Value { get; set; }
    }
}
