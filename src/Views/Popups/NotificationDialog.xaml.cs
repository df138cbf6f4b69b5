/*
 * Builds the popup from its three constructor arguments: the title and message go straight into
 * labels, and a non-empty image name is downloaded through ApiService without blocking the
 * constructor. The image view stays hidden unless bytes come back. The button pops the popup, and
 * OnDisappearing clears the open-page flag.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Renderers;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDialog : Rg.Plugins.Popup.Pages.PopupPage

    {
		ApiService apiService;
        public NotificationDialog(string strTitle, string strMessage, string strImage)
        {
            InitializeComponent();
            apiService = new ApiService();
            lblNotTitle.Text = strTitle;
            lblNotMessage.Text = strMessage;
            // A null or empty dictionary value falls back to the literal label.
            btnBack.Text = (String.IsNullOrEmpty(Dictionary.LABEL_BUTTON_OK_VALUE)) ? "Aceptar" : Dictionary.LABEL_BUTTON_OK_VALUE;

			if (!String.IsNullOrEmpty(strImage))
			{
                // The download is awaited on the main thread without blocking the constructor;
                // the image is set when it finishes or yields null.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    byte[] imageBytes = await apiService.GetImageNotification(strImage);

                    if (imageBytes != null)
                    {
                        // The factory returns a new stream over the same bytes on each call.
                        iNotification.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                        iNotification.IsVisible = true;
                    }
                    else
                    {
                        // A placeholder source is set, but the view is hidden anyway.
                        iNotification.Source = "icono_blanco.png";
                        iNotification.IsVisible = false;
                    }
                });

			}
			else
			{
				iNotification.Source = "icono_blanco.png";
				iNotification.IsVisible = false;
			}
		}

        void OnClose(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs whenever the page disappears, not only after OnClose.
            Constants.OPEN_PAGE = false;
        }

    }
}
