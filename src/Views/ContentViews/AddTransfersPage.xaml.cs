/*
 * Loads the reseller's sub-clients and current balance while the page is being built, then
 * switches between two panels: the searchable client list (slClients) and the transfer form
 * (svTransfer). Tapping a client copies its ID, alias and balance into the form. The send handler
 * checks the fields, asks for confirmation and calls the transfer service. On a success code it
 * reloads both the client list and the balance before reporting. The static flag
 * Constants.OPEN_PAGE is raised while a send or a back-button question is running, so a second tap
 * on either is ignored until it is cleared. The markup binds IsBusy to the overlay and progress
 * view.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using System.Linq;
using System.Collections.Generic;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddTransfersPage : ContentPage
    {
        #region Services
        private ApiService apiService;
        private DialogService dialogService;
        private NavigationService navigationService;
        #endregion

        #region Properties
        /// <summary>
        /// Raw JSON text of the most recent GetChilds response.
        /// </summary>
        private String strListClients;
        /// <summary>
        /// Master list that the search box filters. It is filled once and is refilled only when
        /// FillClients is called with swActualizaLista true.
        /// </summary>
        private List<ListClientsValues> ListClients = new List<ListClientsValues>();
        #endregion

        #region Constructor
        public AddTransfersPage()
        {
            InitializeComponent();
            // Makes the page its own binding source, so the markup's IsBusy bindings follow the
            // page's IsBusy property.
            BindingContext = this;
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            // Each load is started without blocking the UI thread. ItemsSource is the same list
            // that FillClients fills.
            _ = FillClients();
            listView.ItemsSource = ListClients;
            _ = GetCurrentBalance();
            _ = InitializeControls();
        }
        #endregion

        #region Overrides
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Records on the shared Constants that the current page is the main page again once
            // this one is gone.
            Constants.ACTUAL_PAGE = "MainPage";
        }
        #endregion

        #region Functions
        /// <summary>
        /// Replaces the default texts written in the markup with Dictionary strings. Nothing here
        /// is awaited, so it finishes synchronously.
        /// </summary>
        private async Task InitializeControls()
        {
            lblTransfer.Text = Dictionary.LABEL_TRANSFER_VALUE;
            etSearch.Placeholder = Dictionary.LABEL_SEARCH_CLIENT_VALUE;
            btnBack.Text = Dictionary.LABEL_BUTTON_BACK_VALUE;
            lblAmount.Text = Dictionary.LABEL_AMOUNT_VALUE + ":";
            etyAmount.Placeholder = Dictionary.LABEL_ENTER_AMOUNT_VALUE;
            lblDescription.Text = Dictionary.LABEL_DESCRIPTION_VALUE + ":";
            etyNotes.Placeholder = Dictionary.LABEL_ENTER_DESCRIPTION_VALUE;
            btnTransfer.Text = Dictionary.LABEL_BUTTON_SEND_VALUE;
        }

        /// <summary>
        /// Case-insensitive substring match on the alias against the full list. Empty text matches
        /// every client, since Contains("") is true. For example, "an" keeps "Juan".
        /// </summary>
        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyboard = etSearch.Text.ToLower();
            listView.ItemsSource = ListClients.Where(x => x.Client_Alias.ToLower().Contains(keyboard));
        }

        /// <summary>
        /// Copies the tapped client into the form, keeping the ID in the hidden fClientID for the
        /// send. Amount and notes are cleared so values from a previous client do not carry over.
        /// </summary>
        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListClientsValues itemSelected = (ListClientsValues)e.Item;
            fClientID.Text = itemSelected.Client_ID;
            etyCliente.Text = itemSelected.Client_Alias;
            etyAmount.Text = string.Empty;
            etyNotes.Text = string.Empty;
            lblSaldoClient.Text = Dictionary.LABEL_CLIENT_BALANCE_VALUE + ": "
                + Convert.ToDecimal(itemSelected.Client_Balance, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
            slClients.IsVisible = false;
            svTransfer.IsVisible = true;
        }

        /// <summary>
        /// Tapping the client header reopens the list and shows btnBack, which can return to the
        /// form without choosing again.
        /// </summary>
        private void slClients_Tapped(object sender, EventArgs e)
        {
            slClients.IsVisible = true;
            svTransfer.IsVisible = false;
            btnBack.IsVisible = true;
        }
        /// <summary>
        /// Rewrites the amount with two decimals using Constants.cultureInfo; in a culture whose
        /// decimal separator is a point, "12.5" becomes "12.50". Empty text, "0.00" and values that
        /// do not parse or parse to zero are left as typed.
        /// </summary>
        private void etyAmount_Completed(object sender, EventArgs e)
        {
            double dAmount = 0;
            if (!String.IsNullOrEmpty(etyAmount.Text) && !etyAmount.Text.Equals("0.00"))
            {
                double.TryParse(etyAmount.Text, NumberStyles.Float | NumberStyles.AllowThousands, Constants.cultureInfo, out dAmount);
            }
            if (dAmount != 0)
                etyAmount.Text = dAmount.ToString("0.00", Constants.cultureInfo);
        }
        /// <summary>
        /// Same normalisation as on Completed, so the amount is also reformatted when the user
        /// leaves the field without pressing done.
        /// </summary>
        private void etyAmount_Unfocused(object sender, FocusEventArgs e)
        {
            double dAmount = 0;
            if (!String.IsNullOrEmpty(etyAmount.Text) && !etyAmount.Text.Equals("0.00"))
            {
                double.TryParse(etyAmount.Text, NumberStyles.Float | NumberStyles.AllowThousands, Constants.cultureInfo, out dAmount);
            }
            if (dAmount != 0)
                etyAmount.Text = dAmount.ToString("0.00", Constants.cultureInfo);
        }

        /// <summary>
        /// Runs only when no other guarded action is open. The finally block clears the flag and
        /// IsBusy on every exit, including the early returns after a failed check.
        /// </summary>
        private async void btnTransfer_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    var strGetTransfers = string.Empty;

                    // Checks run in order: client, amount, notes, then a non-zero amount. The
                    // first failure shows its alert and stops the send.
                    if (string.IsNullOrEmpty(etyCliente.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_CLIENT_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    if (string.IsNullOrEmpty(etyAmount.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    if (string.IsNullOrEmpty(etyNotes.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_DESCRIPTION_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    // A value that cannot be parsed throws here and lands in the catch, which
                    // shows the generic send error.
                    var dAmount = Convert.ToDecimal(etyAmount.Text, Constants.cultureInfo);
                    if (dAmount.Equals(decimal.Zero))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_AMOUNT_ZERO_VALUE,
                            Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    // Shows the overlay from the confirmation question through the end of the
                    // send.
                    IsBusy = true;


                    // The question is built from the Dictionary format with the alias and the
                    // amount as currency, then passed through apiService.StringFormatQuestion
                    // before it is shown.
                    bool answer = await dialogService.ShowQuestionPopup(
                        await apiService.StringFormatQuestion(string.Format(Dictionary.LABEL_QUESTION_TRANSFERS_VALUE,
                        etyCliente.Text,
                        Convert.ToDecimal(etyAmount.Text, Constants.cultureInfo).ToString("c", Constants.cultureInfo))),
                        Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

                    if (answer)
                    {
                        // The client ID stored as text is parsed back to int, and the amount is
                        // sent as a double together with the notes.
                        strGetTransfers = await apiService.SendTransfer(Convert.ToInt32(fClientID.Text, Constants.cultureInfo), Convert.ToDouble(etyAmount.Text, Constants.cultureInfo), etyNotes.Text);
                        if (!String.IsNullOrEmpty(strGetTransfers))
                        {
                            // Template for DeserializeAnonymousType: the response is read as an
                            // array of objects, each with a Response_Code and a
                            // Response_Description.
                            var definition = new[]
                            {
                                new
                                {
                                    Response_Code = "",
                                    Response_Description = "",
                                }
                            };
                            var objListTransfersGet = JsonConvert.DeserializeAnonymousType(strGetTransfers, definition);

                            foreach (var transfer in objListTransfersGet)
                            {
                                var strAvailableBalance = string.Empty;
                                // Code "00" is treated as success. The list is refetched with
                                // swActualizaLista true and rebound, and the balance is reloaded;
                                // only then is fBalance read for the message. Any other code is
                                // shown together with its number.
                                if (transfer.Response_Code.Equals("00"))
                                {

                                    await FillClients(true);
                                    listView.ItemsSource = ListClients;
                                    await GetCurrentBalance();
                                    strAvailableBalance = Dictionary.LABEL_AVAILABLE_BALANCE_VALUE + ": " + fBalance.Text;

                                    await dialogService.ShowAlertPopup(transfer.Response_Description + "\n" + strAvailableBalance,
                                        Dictionary.LABEL_SUCCESS_TRANSACTION_VALUE, "Ok");
                                }
                                else
                                {
                                    await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_VALUE + " #" + transfer.Response_Code + "\n" + transfer.Response_Description,
                                        Dictionary.LABEL_ERROR_VALUE, "Error");
                                }
                            }
                        }
                        // After a confirmed send the form is cleared and the list panel is shown
                        // again, even when the response was empty. If the user answers no, the
                        // form stays as it is.
                        etyCliente.Text = string.Empty;
                        fClientID.Text = string.Empty;
                        etyAmount.Text = string.Empty;
                        etyNotes.Text = string.Empty;
                        slClients.IsVisible = true;
                        svTransfer.IsVisible = false;
                    }

                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_SEND_VALUE,
                        Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Each entry in the response overwrites fBalance and lblSaldo, so the last entry wins. The
        /// hidden fBalance holds the text that the send handler reads. On failure, an alert is
        /// shown and both fields keep their previous values.
        /// </summary>
        private async Task GetCurrentBalance()
        {
            try
            {
                string strSaldoActual = await apiService.GetCurrentBalance();

                var lstCurrentBalance = JsonConvert.DeserializeObject<List<CurrentBalance>>(strSaldoActual);

                foreach (var itemCurrentBalance in lstCurrentBalance)
                {
                    fBalance.Text = Convert.ToDecimal(itemCurrentBalance.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
                    lblSaldo.Text = Dictionary.LABEL_AVAILABLE_BALANCE_VALUE + ": "
                        + Convert.ToDecimal(itemCurrentBalance.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
                }


            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE,
                       Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Fetches only while the list is empty, or when swActualizaLista is true; otherwise it
        /// changes nothing. A null response leaves the list empty, or cleared when refreshing.
        /// </summary>
        private async Task FillClients(bool swActualizaLista = false)
        {
            try
            {
                if (ListClients.Count == 0)
                {
                    strListClients = await apiService.GetChilds();
                    if (strListClients != null)
                    {
                        ListClients listClients = JsonConvert.DeserializeObject<ListClients>(strListClients);
                        var childrens = listClients.Childrens.ToList();
                        foreach (var client in childrens)
                        {
                            ListClients.Add(new ListClientsValues()
                            {
                                Client_ID = client.Client_ID.ToString(),
                                Client_Alias = client.Client_Alias,
                                Client_Balance = client.Client_Balance
                            });
                        }
                    }
                }
                else if(swActualizaLista)
                {
                    // Detaches the list view before the shared list is cleared and refilled. The
                    // caller assigns ItemsSource again afterwards.
                    listView.ItemsSource = null;
                    ListClients.Clear();
                    strListClients = await apiService.GetChilds();
                    if (strListClients != null)
                    {
                        ListClients listClients = JsonConvert.DeserializeObject<ListClients>(strListClients);
                        var childrens = listClients.Childrens.ToList();
                        foreach (var client in childrens)
                        {
                            ListClients.Add(new ListClientsValues()
                            {
                                Client_ID = client.Client_ID.ToString(),
                                Client_Alias = client.Client_Alias,
                                Client_Balance = client.Client_Balance
                            });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_TRANSFERS_ERROR_CLIENTS_VALUE,
                    Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Returns to the form only after a client has been chosen; before that the button does
        /// nothing.
        /// </summary>
        private void btnBack_Clicked(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(fClientID.Text))
            {
                slClients.IsVisible = false;
                svTransfer.IsVisible = true;
            }
        }

        /// <summary>
        /// Always returns true, so the system back action never pops the page by itself. It is
        /// replaced by a close question shown on the main thread. If the user answers yes, it
        /// navigates with an empty name. OPEN_PAGE keeps a second press from stacking another
        /// question.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var answer = await dialogService.ShowQuestionPopup(
                    Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                    Dictionary.LABEL_QUESTION_VALUE,
                    Dictionary.LABEL_BUTTON_YES_VALUE,
                    Dictionary.LABEL_BUTTON_NO_VALUE);

                    if (answer)
                    {
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }
        #endregion
    }
}
