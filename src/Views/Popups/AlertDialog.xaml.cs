/*
 * Fills a popup's texts and icon from constructor arguments, pops it on button click, and clears
 * the shared open-page flag when it disappears.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views.Popups
{
    public partial class AlertDialog : PopupPage
    {
        public AlertDialog(String strTitle, String strMenssage, String strType, String strBtnOK)
        {
            InitializeComponent();

            fTitle.Text = strTitle;
            fMessage.Text = strMenssage;
            fSuccess.Text = strBtnOK;

            // The match is case-sensitive: any other type keeps the error icon set in the XAML,
            // and a null type throws.
            if(strType.Equals("Ok"))
            {
                imgType.Source = "alertas_exitosa.png";
            } else if(strType.Equals("Info"))
            {
                imgType.Source = "alertas_referencia.png";
            }
        }

        void OnClose(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs on any dismissal, not only the button, so the flag clears either way.
            AppCode.Constants.OPEN_PAGE = false;
        }
    }
}
