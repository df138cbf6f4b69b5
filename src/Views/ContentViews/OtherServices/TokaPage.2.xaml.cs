namespace XamarinTordaRioApp.Views.ContentViews.OtherServices
{
    public partial class TokaPage
    {
    }
}
