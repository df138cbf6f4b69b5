/*
 * Shows the shared language list in a popup and hands the user's choice to a waiting caller
 * through Constants.TCSJSONLISTVIEW: the tapped language, or null on cancel. Constants.RESPONSE is
 * reset in the constructor and then set by whichever of tap or cancel comes first, so that source
 * gets one result per dialog. Captions are filled when the popup appears, and Constants.OPEN_PAGE
 * is cleared when it disappears.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewLangDialog : PopupPage
    {
        private ApiService apiService;
        public ListViewLangDialog(string strLanguageID)
        {
            InitializeComponent();
            apiService = new ApiService();
            // Resetting the shared flag lets the first tap or cancel through and blocks later
            // ones, so SetResult is not called twice.
            Constants.RESPONSE = false;
            listView.ItemsSource = Models.UserConf.Langs;
            listView.ItemTapped += async (s, e) =>
            {
                if(e.Item != null)
                {
                    if (!Constants.RESPONSE)
                    {
                        Constants.RESPONSE = true;
                        // An item that is not a LanguageValue becomes null here, the same result
                        // as cancelling.
                        var items = e.Item as Models.LanguageValue;
                        // Closing is awaited before the result is set, so the caller resumes once
                        // the popup has gone.
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        Constants.TCSJSONLISTVIEW.SetResult(items);
                    }
                }                
            };    
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await InitialiceLabels();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.OPEN_PAGE = false;
            // Closed without a tap or cancel (back button): the caller gets null, as for cancel.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                Constants.TCSJSONLISTVIEW.SetResult(null);
            }
        }

        
        private async Task InitialiceLabels()
        {
            // Replaces the XAML placeholder captions with localized texts each time the popup
            // appears.
            fTitle.Text = Dictionary.LABEL_SELECT_VALUE;
            fCancel.Text = Dictionary.LABEL_BUTTON_CANCEL_VALUE;
            

        }

        private void fCancel_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                // PopAsync is not awaited here, so the null result is set while the close may
                // still be running.
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                Constants.TCSJSONLISTVIEW.SetResult(null);
            }
            
        }
    }
}
