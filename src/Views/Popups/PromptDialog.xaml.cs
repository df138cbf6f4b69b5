/*
 * Shows a title, a message and one entry, and hands the answer back through the shared
 * Constants.TCSSTRING task source. OK passes the entered text, or an empty string when the entry
 * is empty, and Cancel always passes an empty string. Constants.RESPONSE is reset in the
 * constructor, so only the first button press in this popup sets the result. While the user types,
 * the text handler trims input toward five digits before and two after a dot.
 */
using System;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime;
using XamarinTordaRioApp.AppCode;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PromptDialog(string strTitle, string strMenssage, string strPage)
        {
            InitializeComponent();
            Constants.RESPONSE = false;
            this.fTitle.Text = strTitle;
            this.etyAmount.Placeholder = strTitle;
            this.fMessage.Text = strMenssage;
            this.btnCancel.Text = Dictionary.LABEL_BUTTON_CANCEL_VALUE;
            this.btnOk.Text = Dictionary.LABEL_BUTTON_OK_VALUE;

            // Only these two page names get the numeric keyboard; any other caller keeps the
            // entry's default keyboard.
            if (strPage.Equals("ServicesPage") || strPage.Equals("PaymentsQRPage"))
            {
                this.etyAmount.Keyboard = Keyboard.Numeric;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.OPEN_PAGE = false;
        }

        async void btnOk_Clicked(object sender, EventArgs e)
        {
            // Setting RESPONSE before the await stops a second tap on either button from setting
            // the task result twice.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                string dbAmount = string.Empty;

                if (!string.IsNullOrEmpty(this.etyAmount.Text))
                {
                    dbAmount = this.etyAmount.Text;
                }

                // The popup is popped before the result is set, so the caller resumes only after
                // the popup has closed.
                await PopupNavigation.Instance.PopAsync(true);
                Constants.TCSSTRING.SetResult(dbAmount);
            }

        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                await PopupNavigation.Instance.PopAsync(true);
                Constants.TCSSTRING.SetResult(string.Empty);
            }
        }

        void etyAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that fails the pattern loses every character other than digits and dots, e.g.
            // "1a2" becomes "12".
            if (!Regex.IsMatch(this.etyAmount.Text, @"^?\d\d\d+$", RegexOptions.CultureInvariant))
            {
                this.etyAmount.Text = Regex.Replace(this.etyAmount.Text, "[^0-9.]", string.Empty);
            }

            if (this.etyAmount.Text.Contains('.'))
            {
                // Only parts[0] and parts[1] are rebuilt, so text after a second dot is dropped,
                // e.g. "1.2.3" becomes "1.2".
                string[] parts = this.etyAmount.Text.Split('.');

                // Each overlong part loses one trailing character per change, e.g. "123456.789"
                // becomes "12345.78".
                if (parts[0].Length > 5)
                {
                    parts[0] = parts[0].Substring(0, parts[0].Length - 1);
                }

                if (parts[1].Length > 2)
                {
                    parts[1] = parts[1].Substring(0, parts[1].Length - 1);
                }

                this.etyAmount.Text = parts[0] + "." + parts[1];
            }
            else
            {
                // Without a dot, text longer than five characters loses its last one, e.g.
                // "123456" becomes "12345".
                if (!string.IsNullOrEmpty(this.etyAmount.Text) && this.etyAmount.Text.Length > 5)
                {
                    this.etyAmount.Text = this.etyAmount.Text.Substring(0, this.etyAmount.Text.Length - 1);
                }
            }
        }

        void etyAmount_Focused(object sender, FocusEventArgs e)
        {
            // The image stays hidden while the entry has focus and is shown again by
            // etyAmount_Unfocused.
            this.imgType.IsVisible = false;
        }

        void etyAmount_Unfocused(object sender, FocusEventArgs e)
        {
            this.imgType.IsVisible = true;
        }
    }
}
