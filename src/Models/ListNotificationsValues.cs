/*
 * One notification record: numeric ID, title, message, image URL, registration date as a string,
 * and an integer status.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListNotificationsValues
    {
        public int NL_ID { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Image_Url { get; set; }
        public string Register_Date { get; set; }
        public int Status { get; set; }
    }
}
