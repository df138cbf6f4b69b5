using XamarinTordaRioApp.Controllers.DAO;
using XamarinTordaRioApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.LocalDB;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportResultPage : ContentPage
    {
    }
}
