using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services.Core;
using XamarinTordaRioApp.Settings;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportResultPage : ContentPage
    {
    }
}
