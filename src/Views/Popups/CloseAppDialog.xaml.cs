/*
 * Accepting pops this popup and then sets the result of Constants.TCS to true, guarded by the
 * shared Constants.RESPONSE flag, and every disappearance clears Constants.OPEN_PAGE.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseAppDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CloseAppDialog()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.OPEN_PAGE = false;
        }

        private async void OnClose(object sender, EventArgs e)
        {
            // The flag is set before the await, so further clicks during the pop do nothing.
            if(!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;

                await PopupNavigation.Instance.PopAsync(true);
                // The result is set only after the pop completes.
                Constants.TCS.SetResult(true);
            }
        }
    }
}
