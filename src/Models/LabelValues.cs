/*
 * One label entry made of a numeric ID, a name string and a value string.
 */
namespace XamarinTordaRioApp.Models
{
    public class LabelValues
    {       
        public int Label_ID { get; set; }
        public string Label_Name { get; set; }
        public string Label_Value { get; set; }
    }
}
