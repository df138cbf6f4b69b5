/*
 * Lets the agent look up a past receipt: the constructor binds the page to itself so the XAML busy
 * overlay follows IsBusy, then fills the labels and today's date. Hidden entries hold the values
 * that are sent (product type ID, product text, date text), while disabled visible entries show
 * them; taps on their containers open a list popup or the hidden DatePicker. The send handler
 * checks the three values, calls one of two ticket queries picked by the type ID, deserializes the
 * JSON into the shared Constants.TICKETRESPONSE and shows the ticket popup when Status is true.
 * The static Constants.OPEN_PAGE flag makes the tap and send handlers ignore a new tap while one
 * of them is still running.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Services;
using Newtonsoft.Json;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.AppCode;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using System.Linq;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetTicketPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used by the handlers: apiService fetches the ticket
        /// and dialogService shows every popup and alert.
        /// </summary>
        ApiService apiService;
        NavigationService navigationService;
        DialogService dialogService;

        public GetTicketPage()
        {
            InitializeComponent();
            // The page is its own binding context, so IsVisible="{Binding IsBusy}" on bgLayer and
            // frameLayer follows the page's IsBusy property; setting IsBusy to true covers the
            // form with the progress overlay.
            BindingContext = this;
            // Servicios
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            // Inicializa objetos
            InitializeControls().Wait();
        }

        /// <summary>
        /// Runs each time the page comes on screen and gives the clear button its icon; btnClear
        /// has empty Text, so the icon is all the user sees of it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            btnClear.IconImageSource = "alertas_borrar.png";
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Swaps in the blank icon while the page is off screen, so the clear button does not
            // show.
            btnClear.IconImageSource = "icono_blanco.png";

            // Sets the shared Constants.ACTUAL_PAGE to "MainPage" whenever this page leaves the
            // screen.
            Constants.ACTUAL_PAGE = "MainPage";
        }

        #region Métodos y funciones

        /// <summary>
        /// Inicializa los controles de la aplicación
        /// </summary>
        private async Task InitializeControls() {

            // Inicializa textos de la página
            lblTitle.Text = Dictionary.LABEL_GET_TICKET_TILTE_VALUE;
            // InitializeControls contains no await, so its body runs to the end synchronously, and
            // the constructor's Wait call returns at once.
            etyProduct.Placeholder = Dictionary.LABEL_SELECT_VALUE;
            etyDateText.Placeholder = Dictionary.LABEL_DATE_VALUE;
            etyFolio.Placeholder = Dictionary.LABEL_FOLIO_VALUE;
            btnSend.Text = Dictionary.LABEL_BUTTON_SEND_VALUE;

            // Establece la fecha del día de hoy
            date.Date = DateTime.Now;
            // Takes the month name in the device culture, keeps up to its first three letters and
            // uppercases them; in an English culture March gives "MAR".
            var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            // Pads the day to two digits by hand: day 7 becomes "07" and day 17 stays "17", so the
            // text reads like 07/MAR/ followed by the four-digit year.
            etyDateText.Text = string.Format("{0}/{1}/{2}", date.Date.Day < 10 ? string.Format("0{0}", date.Date.Day) : string.Format("{0}", date.Date.Day), month, date.Date.Year);
            // etyDate is the value that btnSend_Clicked checks for emptiness, so it must be
            // refreshed whenever the shown date changes; the query itself takes date.Date.
            etyDate.Text = etyDateText.Text;

        }
        #endregion


        #region Eventos

        /// <summary>
        /// Eventpo que limpia el campos
        /// </summary>
        private void btnClear_Clicked(object sender, EventArgs e)
        {
            // Clears the product, folio and date fields, then refills the date with today, so a
            // clear leaves only the product and folio empty.
            etyProduct.Text = string.Empty;
            etyDateText.Text = string.Empty;
            etyFolio.Text = string.Empty;
            etyProductType.Text = string.Empty;
            etyProductTypeID.Text = string.Empty;

            etyDateText.Text = string.Empty;
            etyDate.Text = string.Empty;

            // Establece la fecha del día de hoy
            date.Date = DateTime.Now;
            // Same formatting as in InitializeControls, so a cleared form shows the same date as a
            // new one.
            var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            etyDateText.Text = string.Format("{0}/{1}/{2}", date.Date.Day < 10 ? string.Format("0{0}", date.Date.Day) : string.Format("{0}", date.Date.Day), month, date.Date.Year);
            etyDate.Text = etyDateText.Text;

        }

        /// <summary>
        /// Evento que recibe selecciuon del tipo de producto
        /// CONSULTA TAE | RECARGA ELECTRÓNICA
        /// CONSULTA SERVICIOS | SERVICIOS
        /// </summary>
        private async void stProductType_Tapped(object sender, EventArgs e)
        {
            // Verifica que la página no este abierta aún
            if (!Constants.OPEN_PAGE)
            {
                // Establece la página como abierta
                Constants.OPEN_PAGE = true;
                // The flag is set before the popup is awaited and reset in finally, so an
                // exception thrown by the popup cannot leave it set and lock out the other
                // handlers.
                try

                {
                    // A null result leaves the current selection unchanged.
                    var taskResult = await dialogService.ShowListViewPopup("", "GetTicketPage", "", false);
                    if (taskResult != null)
                    {
                        // Recibe la selección del tipo de producto
                        ListProducts result = (ListProducts)taskResult;

                        // Establece los campos correspondesnes con el valor recibido
                        etyProductType.Text = result.itemText;
                        // itemText goes to the shown entry and to the hidden etyProductType, which
                        // is later passed to the ticket popup; itemValue goes to etyProductTypeID,
                        // which btnSend_Clicked compares with "1" and "2".
                        etyProduct.Text = result.itemText;
                        etyProductTypeID.Text = result.itemValue;
                    }
                }
                catch (Exception ex)
                {
                    // Se produjo un error al intentar seleccionbar el tipo d e producto
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    // Establece la página como cerrada
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Evento que abre el datepicker al tocar la cajita donde se muestra la fecha seleccionada
        /// </summary>
        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            // Verifica que la página no este abierta aún
            if (!Constants.OPEN_PAGE)
            {
                // Establece la página como abierta
                Constants.OPEN_PAGE = true;

                // Giving focus to the hidden DatePicker opens its picker; on iOS the Focus call is
                // queued on the main thread. The finally runs as soon as Focus returns, so the
                // flag covers only that call and not the time the picker stays open.
                try
                {
                    // Verifica que el device es IOS
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // Invoca el evento siguiente
                        Device.BeginInvokeOnMainThread(() => date.Focus());
                    }
                    else
                    {
                        // Invoca el evento siguiente
                        date.Focus();
                    }
                }
                catch (Exception ex)
                {
                    // Se produjo un error al intentar seleccionbar la fecha
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    // Establece la página como cerrada
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Evento para mostrar la fecha en el datepicker deseado
        /// </summary>
        private async void date_DateSelected(object sender, DateChangedEventArgs e)
        {
            // This handler does not check OPEN_PAGE, so it always reformats when the picker
            // reports a new date.
            try
            {

                // Unlike the initial fill, the month comes from the picked date.Date and not from
                // DateTime.Now.
                var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Date.Month).Take(3)).ToUpper();

                // Establece la fecha con formato dd/MMM/yyy
                etyDateText.Text = string.Format("{0}/{1}/{2}", date.Date.Day < 10 ? string.Format("0{0}", date.Date.Day) : string.Format("{0}", date.Date.Day), month, date.Date.Year);

                // Guarda la fecha mostrada; el API recibe date.Date
                etyDate.Text = etyDateText.Text;
            }
            catch (Exception ex)
            {
                // Ocurrió un error con el DatePicker, muestra error en ventana
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Evento que realizar la Consulta de Ticket
        /// </summary>
        private async void btnSend_Clicked(object sender, EventArgs e)
        {
            // Verifica que la página no este abierta aún
            if (!Constants.OPEN_PAGE)
            {
                // Establece la página como abierta
                Constants.OPEN_PAGE = true;

                // Checks run in order: product type, then date, then folio. The first empty one
                // shows its alert and returns, and the finally below still resets the icon, IsBusy
                // and the flag.
                try
                {
                    // Verifica los campos de la consulta
                    if(String.IsNullOrEmpty(etyProductTypeID.Text))
                    {
                        // MOSTRAR MSG DEL ERROR
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_GET_TICKET_ERROR_PRODUCT_TYPE_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");

                        return;
                    }
                    if (String.IsNullOrEmpty(etyDate.Text))
                    {
                        // MOSTRAR MSG DEL ERROR
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_GET_TICKET_ERROR_DATE_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");

                        return;
                    }
                    if (String.IsNullOrEmpty(etyFolio.Text))
                    {
                        // MOSTRAR MSG DEL ERROR
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_GET_TICKET_ERROR_FOLIO_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");

                        return;
                    }

                    // Hides the clear icon during the request; finally puts it back.
                    btnClear.IconImageSource = "icono_blanco.png";

                    // Realiza la consulta del ticket
                    IsBusy = true;
                    string taskResult = string.Empty;
                    // ID "1" queries the top-up ticket history with TicketNames.TopUp, and "2"
                    // queries the services history with TicketNames.SERVICES; each call runs on
                    // the thread pool through Task.Run with the picker's date. Any other ID leaves
                    // taskResult empty, so nothing is shown. long.Parse throws on a folio it
                    // cannot parse, and the catch turns that into the send error alert.
                    if(etyProductTypeID.Text.Equals("1"))
                        taskResult = await Task.Run(async () => await apiService.GetTaeTicket_History(UserConf.UserInfo.Client_ID, long.Parse(etyFolio.Text), date.Date, TicketNames.TopUp, 1));
                    else if (etyProductTypeID.Text.Equals("2"))
                        taskResult = await Task.Run(async () => await apiService.GetServicesTicket_History(UserConf.UserInfo.Client_ID, long.Parse(etyFolio.Text), date.Date, TicketNames.SERVICES, 1));

                    // Verifica la respuesta
                    if (!string.IsNullOrEmpty(taskResult))
                    {
                        // Deserealiza los datos recibidos
                        Constants.TICKETRESPONSE = new TicketResponse();
                        // The parsed response is kept in the static Constants.TICKETRESPONSE. When
                        // Status is false, no popup and no alert appear, and finally only clears
                        // the overlay.
                        Constants.TICKETRESPONSE = JsonConvert.DeserializeObject<TicketResponse>(taskResult);

                        // Valida la respuesta del api 
                        if (Constants.TICKETRESPONSE.Status)
                        {
                            // Remplazar al final *IVA* por vacío
                            string ticket = Constants.TICKETRESPONSE.TicketLong;
                            ticket = ticket.Substring(0, ticket.Length - 6);

                            // Procesa el ticket correctamente
                            IsBusy = false;
                            // Muestra ventana popup para mostrar detalles del Ticket
                            await dialogService.ShowTicketDetailsPopup(ticket, etyFolio.Text, etyProductType.Text);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Ocurrió un error al procesar la información
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_GET_TICKET_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    // Every exit path passes through here, including the early returns and the
                    // catch: the icon comes back, the overlay goes away and other taps are
                    // accepted again.
                    btnClear.IconImageSource = "alertas_borrar.png";

                    // Apaga pantalla de cargando
                    IsBusy = false;
                    // Establece la página como cerrada
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        #endregion
    }
}
