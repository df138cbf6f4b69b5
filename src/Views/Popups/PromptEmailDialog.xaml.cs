/*
 * Prompts for either an email address or a WhatsApp number, and picks the mode by whether the
 * title text is exactly "WhatsApp". In WhatsApp mode, typing is filtered to digits and OK accepts
 * any non-empty entry. Otherwise OK accepts only text matching an email pattern. OK and Cancel
 * close the popup and pass the text, or an empty string on cancel or any other close, through
 * Constants.TCSSTRING.SetResult. The static Constants.RESPONSE flag, reset by the constructor,
 * stops a second result from being set.
 */
using System;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptEmailDialog : PopupPage
    {
        
        public PromptEmailDialog(String strTitle, String strMenssage)
        {
            InitializeComponent();
            // Clears the shared guard so this new dialog's buttons respond; it is set again once a
            // result is delivered.
            Constants.RESPONSE = false;
            fTitle.Text= strTitle;
            fMessage.Text= strMenssage;
            // This is a case-sensitive exact match, and TextChanged and OK repeat the same title
            // test, so any other title spelling means email mode.
            if (strTitle.Equals("WhatsApp"))
            {
                imgType.Source = "alertas_whatsapp.png";
                etyEmail.Keyboard = Keyboard.Numeric;
            }
            else
            {
                imgType.Source = "alertas_email.png";
                etyEmail.Keyboard = Keyboard.Email;
            }
        }

        

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Replaces the fixed error text from the XAML with the shared dictionary text each
            // time the popup appears.
            lblEmail.Text = Dictionary.LABEL_ERROR_EMAIL_INVALID_VALUE;
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.OPEN_PAGE = false;
            // Closed without OK or Cancel (back button): the caller gets an empty string, as for
            // Cancel.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                Constants.TCSSTRING.SetResult(string.Empty);
            }
        }

        private void etyEmail_Focused(object sender, FocusEventArgs e)
        {
            imgType.IsVisible = false;
        }

        private void etyEmail_Unfocused(object sender, FocusEventArgs e)
        {
            imgType.IsVisible = true;
        }

        private void etyEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (fTitle.Text.Equals("WhatsApp"))
            {
                // When the entry fails the configured numbers pattern, every non-digit is removed,
                // e.g. "+52 55-1234" becomes "52551234".
                if (!Regex.IsMatch(etyEmail.Text, UserConf.Regex_Only_Numbers.Applicative_Value, RegexOptions.CultureInvariant))
                {
                    etyEmail.Text = Regex.Replace(etyEmail.Text, "[^0-9]", String.Empty);
                }
            }
           
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                // Set before popping so a second tap cannot call SetResult again.
                Constants.RESPONSE = true;
                PopupNavigation.Instance.PopAsync();
                Constants.TCSSTRING.SetResult(string.Empty);
            }
        }

        private void btnOk_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                // Claimed up front; each branch that delivers no result clears it again so the
                // user can correct the entry and retry.
                Constants.RESPONSE = true;
                lblEmail.IsVisible = false;
                if (!fTitle.Text.Equals("WhatsApp"))
                {
                    string response = string.Empty;
                    if (!String.IsNullOrEmpty(etyEmail.Text))
                    {
                        string validateEmail = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])?@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
                        if (Regex.IsMatch(etyEmail.Text, validateEmail))
                        {
                            response = etyEmail.Text;
                            PopupNavigation.Instance.PopAsync();
                            Constants.TCSSTRING.SetResult(response);
                        }
                        else
                        {
                            lblEmail.IsVisible = true;
                            Constants.RESPONSE = false;
                        }
                    }
                    else
                    {
                        Constants.RESPONSE = false;
                    }
                }
                else
                {
                    string response = string.Empty;
                    // Only emptiness is checked here; digit filtering happens while typing.
                    if (!String.IsNullOrEmpty(etyEmail.Text))
                    {
                        response = etyEmail.Text;
                        PopupNavigation.Instance.PopAsync();
                        Constants.TCSSTRING.SetResult(response);
                    }
                    else
                    {
                        Constants.RESPONSE = false;
                    }
                }


            }
        }
    }
}
