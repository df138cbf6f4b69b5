/*
 * Shows a yes/no question as a popup and passes the answer to whoever awaits Constants.TCS. Both
 * buttons share the static Constants.RESPONSE flag, so only the first tap pops the page and sets
 * the result.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Views.Popups
{
    public partial class QuestionDialog : PopupPage
    {
        public QuestionDialog(string strTitle, string strMenssage, string strBntOk, string strBtnCancel)
        {
            InitializeComponent();

            lblTitle.Text = strTitle;
            fMessage.Text = strMenssage;
            fSuccess.Text = strBntOk;
            fCancel.Text = strBtnCancel;

            // Clears the shared flag so that this new dialog accepts an answer.
            Constants.RESPONSE = false;

            fSuccess.Clicked += async (s, e) =>
            {
                if (Constants.RESPONSE == false)
                {
                    Constants.RESPONSE = true;
                    // The popup closes before the result is set, so the caller resumes with the
                    // popup already gone.
                    await PopupNavigation.Instance.PopAsync(true);
                    Constants.TCS.SetResult(true);
                }
            };

            fCancel.Clicked += async (s, e) =>
            {
                if (Constants.RESPONSE == false)
                {
                    Constants.RESPONSE = true;
                    await PopupNavigation.Instance.PopAsync(true);
                    Constants.TCS.SetResult(false);
                }
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the shared open-page flag whenever the page disappears.
            Constants.OPEN_PAGE = false;
        }
    }
}
