/*
 * One report menu entry with a numeric ID, image, report name and URL, whose Total is kept as a
 * string rather than a number.
 */
namespace XamarinTordaRioApp.Models
{
    public class ListMenuReportsOptions
    {
        public int Id { get; set; }
        public string Image  { get; set; }
        public string Total { get; set; }
        public string ReportName { get; set; }
        public string Url { get; set; }

    }
}
