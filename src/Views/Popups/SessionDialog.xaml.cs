/*
 * Shows the session-expired popup and, when its button is pressed, closes it and completes the
 * shared Constants.TCS with true, guarded by Constants.RESPONSE.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionDialog : PopupPage
    {
        public SessionDialog()
        {
            InitializeComponent();
            // Reset for each new dialog so that the first press gets through the guard in Success.
            Constants.RESPONSE = false;
            fSuccess.Clicked += async (s, e) => await Success();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs whenever the popup leaves the screen, not only after the button closes it.
            Constants.OPEN_PAGE = false;
        }

        async System.Threading.Tasks.Task Success()
        {
            // RESPONSE is set before the await, so a second tap during the closing animation does
            // nothing.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                await PopupNavigation.Instance.PopAsync(true);
                // Constants.TCS must already exist. It is completed only after the popup has been
                // removed.
                Constants.TCS.SetResult(true);
            }
        }

    }

}
