namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// One row of a report result list: the reference, product, folio, value and date columns.
    /// </summary>
    public class ReportResultModel
    {
        public string Reference { get; set; }
        public string Product { get; set; }
        public string Folio { get; set; }
        public string Value { get; set; }
        public string T_Date { get; set; }
    }
}
