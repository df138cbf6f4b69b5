/*
 * Shows a finished ticket's text in a popup and lets the user email it, open a WhatsApp chat with
 * it, or print it on the Bluetooth printer named in settings. The constructor fills the label, the
 * hidden folio and ticket-type entries and the button captions. It also hides the print column
 * unless the print option is "1". Each tap handler checks and sets the shared Constants.OPEN_PAGE
 * flag and raises IsBusy to show the overlay, then clears both in finally, so a tap while an
 * action is running is ignored. Closing the popup resets the flag and the current page name.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.OpenWhatsApp;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDetailsDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Variables
        private DialogService dialogService;
        private NavigationService navigationService;

        /// <summary>
        /// Platform printer implementation from DependencyService, used by the print handler.
        /// </summary>
        private readonly IBlueToothPrinter _blueToothService;
        /// <summary>
        /// Receipt text used for WhatsApp and printing. Email reads lblMessage.Text instead, which
        /// holds the same string after construction.
        /// </summary>
        string strMessagePrint;
        #endregion

        #region Constructor
        public TicketDetailsDialog(string strMessage, string strFolio, string strTicketType)
        {
            InitializeComponent();

            // Binding to the page itself makes the overlay's IsVisible bindings in the XAML follow
            // this page's IsBusy.
            BindingContext = this;
            this.IsBusy = false;

            dialogService = new DialogService();
            navigationService = new NavigationService();

            strMessagePrint = strMessage;

            lblMessage.Text = strMessage;
            etyFolio.Text = strFolio;
            etyTicketType.Text = strTicketType;
            btnClose.Text = Dictionary.LABEL_BUTTON_CLOSE_VALUE;
            lblCorreo.Text = Dictionary.LABEL_BUTTON_SEND_EMAIL_NEW_VALUE;
            lblWhatsApp.Text = Dictionary.LABEL_BUTTON_WHATSAPP_VALUE;
            lblPrint.Text = Dictionary.LABEL_BUTTON_PRINT_VALUE;

            _blueToothService = DependencyService.Get<IBlueToothPrinter>();

            // Shared page marker, which OnDisappearing sets back to "MainPage".
            Constants.ACTUAL_PAGE = "Ticket";

            // With printing off, the third star column is collapsed to zero width so the email and
            // WhatsApp icons split the row, and the print icon is hidden.
            if (UserConf.EnabledPrintOption.Applicative_Value == "1")
            {
                slPrint.IsVisible = true;
            }
            else
            {
                gSendTicket.ColumnDefinitions[2].Width = 0;
                slPrint.IsVisible = false;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Also runs after a successful email closes the popup, and clears OPEN_PAGE so the flag
        /// does not stay set once the popup is gone.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Constants.OPEN_PAGE = false;
            Constants.ACTUAL_PAGE = "MainPage";
        }
        #endregion

        #region Events

        private void btnCerrar_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, and OnDisappearing then resets the shared page state.
            PopupNavigation.Instance.PopAsync();
        }
        async void btnCorreo_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // A null or empty answer counts as cancelled, so nothing is sent and finally
                    // clears the flag.
                    string strToEmail = await dialogService.ShowPromptEmailPopup(Dictionary.LABEL_EMAIL_VALUE, Dictionary.LABEL_ENTER_EMAIL_VALUE);

                    if (!string.IsNullOrEmpty(strToEmail))
                    {
                        IsBusy = true;

                        string strFrom = UserConf.Smpt_User.Applicative_Value;
                        string strPassword = UserConf.Smpt_Pass.Applicative_Value;
                        string strSubject = string.Empty;
                      
                        // The subject depends on the hidden ticket type. TAE, SERVICES and VELRATRA
                        // each get a label, and codes 16, 59 and 61 share one; any other type
                        // leaves the subject empty.
                        if (etyTicketType.Text.Equals("TAE"))
                        {
                            strSubject = "Ticket " + Dictionary.LABEL_TAE_VALUE;
                        }
                        else if (etyTicketType.Text.Equals("SERVICES"))
                        {
                            strSubject = "Ticket " + Dictionary.LABEL_SERVICES_VALUE;
                        }
                        else if (etyTicketType.Text.Equals("VELRATRA"))
                        {
                            strSubject = "Ticket " + Dictionary.LABEL_VELRATRA_VALUE;
                        }
                        else if (etyTicketType.Text.Equals("16") || etyTicketType.Text.Equals("59") || etyTicketType.Text.Equals("61"))
                        {
                            strSubject = "Ticket " + Dictionary.LABEL_REDES_PEAJE_VALUE;
                        }

                        // Sending runs off the UI thread. Success is read afterwards from
                        // Constants.IsMailSent, not from the call's return value.
                        await Task.Run(() => { return SMTP_MailMessage.sendMessage(strFrom, strPassword, strToEmail, strSubject, lblMessage.Text, null, null); });

                        // On failure the popup stays open so the user can retry, and the return
                        // still runs finally.
                        if (!Convert.ToBoolean(Constants.IsMailSent))
                        {
                            await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_EMAIL_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            return;
                        }

                        // Closes the popup only after a confirmed send.
                        btnCerrar_Clicked(null, null);
                    }
                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_EMAIL_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }
        async void btnWhatsApp_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // The number is asked for with the same prompt method used for the email
                    // address.
                    string strToNumber = await dialogService.ShowPromptEmailPopup(Dictionary.LABEL_BUTTON_WHATSAPP_VALUE, Dictionary.LABEL_ENTER_NUMBER_WHATSAPP_VALUE);

                    if (!string.IsNullOrEmpty(strToNumber))
                    {
                        IsBusy = true;

                        // The number is appended to the default country code with no separator,
                        // e.g. code 52 and entry 5512345678 give 525512345678. The popup stays
                        // open afterwards, and finally clears IsBusy right after the call.
                        Chat.Open(UserConf.Default_Country_Code.Applicative_Value + strToNumber, strMessagePrint);
                    }
                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_SEND_WHATSAPP_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }
        async void btnPrint_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    IsBusy = true;

                    // Without a saved printer name nothing is printed and the no-printer alert is
                    // shown.
                    if (!string.IsNullOrEmpty(Settings.PrinterName))
                    {
                        // Printing runs on a background thread while the overlay shows. A false
                        // result is reported as a print error, and on success the popup stays
                        // open.
                        bool PrintStatus = await Task.Run(() => { return _blueToothService.Print(Settings.PrinterName,strMessagePrint); });

                        if (!PrintStatus)
                        {
                            await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_PRINT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            return;
                        }
                    }
                    else
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_PRINT_NO_PRINTER_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_PRINT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        #endregion
    }
}
