/*
 * Shows report results on a page whose controls all come from its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using System.ComponentModel.DataAnnotations;
using Plugin.DeviceInfo;
using Plugin.Settings;
using Newtonsoft.Json;


namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportResultPage : ContentPage
{
        public ReportResultPage()
        {
            // Builds the controls declared in markup, so code must not touch named elements before
            // this call.
            InitializeComponent();
        }
    }
}
