/*
 * Same four fields as ErrorCode: a numeric ID plus code, name and description strings.
 */
namespace XamarinTordaRioApp.Models {
    public class Error {
        public int Error_ID { get; set; }
        public string Error_Code { get; set; }
        public string Error_Name { get; set; }
        public string Error_Description { get; set; }
    }


}
