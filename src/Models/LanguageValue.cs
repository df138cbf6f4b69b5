/*
 * One language entry: a numeric ID paired with its name string.
 */
namespace XamarinTordaRioApp.Models
{
    public class LanguageValue
    {
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
    }
}
