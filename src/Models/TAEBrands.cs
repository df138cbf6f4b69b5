/*
 * Brand list items with a code, a brand name and an int priority; the package variant has only the
 * code and brand.
 */
namespace XamarinTordaRioApp.Models
{
    public class TAEBrands
    {
        public string itemCode { get; set; }
        public string itemBrand { get; set; }
        public int itemPriority { get; set; }
    }

    public class TAEBrandsPackage
    {
        public string itemCode { get; set; }
        public string itemBrand { get; set; }
    }
}
