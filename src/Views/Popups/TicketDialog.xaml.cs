/*
 * Shows the sale's message and, on request, fetches the receipt for the stored folio. It routes on
 * the ticket type to one of several ApiService calls, parses the JSON reply into a TicketResponse
 * and opens the detail popup. The folio and type live in hidden entries that the constructor
 * fills. The shared static Constants.OPEN_PAGE flag blocks a second fetch while one is running,
 * and it is cleared when the fetch ends and when this popup disappears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Services;
using Rg.Plugins.Popup.Services;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.AppCode;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDialog
    {
        DialogService dialogService;
        ApiService apiService; 
        public TicketDialog(string strMessage, string strFolio, string strTicketType)
        {
            InitializeComponent();

            // Binding to itself lets IsBusy drive the dim layer and the progress view, whose
            // IsVisible is bound to IsBusy.
            BindingContext = this;
            IsBusy = false; 
            dialogService = new DialogService();
            apiService = new ApiService();
            lblTitle.Text = Dictionary.LABEL_SUCCESS_TRANSACTION_VALUE;
            lblMessage.Text = strMessage;
            etyFolio.Text = strFolio;
            etyTicketType.Text = strTicketType;
            btnSee.Text = Dictionary.LABEL_BUTTON_SEE_TICKET_VALUE;
            btnBack.Text = Dictionary.LABEL_BUTTON_CANCEL_VALUE;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the shared flag so it does not stay set after this popup is gone.
            Constants.OPEN_PAGE = false;
        }

        void OnClose(object sender, EventArgs e) => PopupNavigation.Instance.PopAsync();

        async void Details(object sender, EventArgs e)
        {
            // Ignores taps while the flag is set, for example a second tap during a fetch.
            if(!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    IsBusy = true;
                    string result = string.Empty;
                    // A type that matches no branch leaves result empty, so no popup opens and the
                    // finally block only resets the state.
                    if (etyTicketType.Text.Equals("TAE"))
                    {
                        // Task.Run runs the service call on the thread pool, so the awaiting UI
                        // thread stays free.
                        result = await Task.Run(() => apiService.IsTicketTae(etyFolio.Text));
                    }
                    else if (etyTicketType.Text.Equals("SERVICES"))
                    {
                        result = await Task.Run(() => apiService.IsTicketServices(etyFolio.Text));
                    }
                    else if (etyTicketType.Text.Equals("VELRATRA"))
                    {
                        result = await Task.Run(() => apiService.IsTicketVelratra(etyFolio.Text));
                    }
                    else if (etyTicketType.Text.Equals("16"))
                    {
                        result = await Task.Run(() => apiService.IsTicketTelevia(etyFolio.Text));
                    }
                    else if (etyTicketType.Text.Equals("59") || etyTicketType.Text.Equals("61"))
                    {
                        result = await Task.Run(() => apiService.IsTicketIave(etyFolio.Text));
                    }

                    // Only a nonempty reply whose Status is true opens the details; a false Status
                    // ends without any message.
                    if (!string.IsNullOrEmpty(result))
                    {
                        Constants.TICKETRESPONSE = new TicketResponse();
                        Constants.TICKETRESPONSE = JsonConvert.DeserializeObject<TicketResponse>(result);
                        if (Constants.TICKETRESPONSE.Status)
                        {
                            string strText = Constants.TICKETRESPONSE.TicketLong;
                            strText = strText.Substring(0, strText.Length - 6);

                            // Hides the busy overlay before the detail popup appears.
                            IsBusy = false;
                            await dialogService.ShowTicketDetailsPopup(strText, etyFolio.Text, etyTicketType.Text);
                        }
                    }        
                }
                catch (Exception ex)
                {
                    // Any exception from a fetch or the parse shows the same generic error alert.
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_TICKET_DETAILS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    // Runs on every path, so the overlay and the flag are reset even after an
                    // error.
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }
    }
}
