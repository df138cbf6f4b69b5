/*
 * Describes one error by numeric ID, code string, short name and longer description.
 */
namespace XamarinTordaRioApp.Models
{
    public class ErrorCode
	{
        public int Error_ID { get; set; }
        public string Error_Code { get; set; }
        public string Error_Name { get; set; }
        public string Error_Description { get; set; }
    }
}
