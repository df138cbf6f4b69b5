/*
 * Code-behind for a reports menu page. The constructor creates its own API, dialog and navigation
 * service instances, then blocks while it sets the button captions from Dictionary and asks the
 * API about the two QR payment sub-product types to decide whether the payments button is shown.
 * Each button handler passes a page name string to NavigationService.Navigate. Leaving the page
 * resets Constants.ACTUAL_PAGE, and the back button opens a close-app question guarded by the
 * shared Constants.OPEN_PAGE flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : ContentPage
    {
        private NavigationService navigationService;
        private ApiService apiService;
        private DialogService dialogService;

        public ReportsPage()
        {
            InitializeComponent();

            // Binding to the page itself lets the XAML busy overlay (bgLayer and frameLayer)
            // follow this page's IsBusy property.
            BindingContext = this;

            apiService = new ApiService();

            dialogService = new DialogService();

            navigationService = new NavigationService();

            // Wait() makes the constructor return only after the captions and the payments
            // button's visibility are set, so the page is never shown with the XAML default state.
            InitializeControls().Wait();
        }

        // When the page is appearing on the screen.
        protected async override void OnAppearing()
        {

            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The current page name is reset to "MainPage" whenever this page leaves the screen,
            // whichever page comes next.
            Constants.ACTUAL_PAGE = "MainPage";
        }
        private async System.Threading.Tasks.Task InitializeControls()
        {
            // These assignments replace the XAML default texts, so the Dictionary values are what
            // the user sees.
            lblReports.Text = Dictionary.LABEL_REPORTS_VALUE;
            btnBalance.Text = Dictionary.LABEL_CURRENT_BALANCE_VALUE;
            btnSales.Text = Dictionary.LABEL_SALES_VALUE;
            btnTransactions.Text = Dictionary.LABEL_TRANSACTIONS_VALUE;
            btnPayments.Text = Dictionary.LABEL_PAYMENTS_VALUE;
            btnTransfers.Text = Dictionary.LABEL_TRANSFER_VALUE;
            btnTransfersReceived.Text = Dictionary.LABEL_TRANSFER_RECEIVED_VALUE;

            //Valida si existe la sub producto para los pagos
            var subProduct = apiService.GetProductsSaleType(new SubProductTypes[]
                                        {
                                            SubProductTypes.PaymentQR,
                                            SubProductTypes.PaymentQRWellario
                                        }).Result;


            //Valida si existe la sub producto para los pagos
            if (!string.IsNullOrEmpty(subProduct))
            {
                // Any non-empty result shows the button, while null or an empty string hides it;
                // without the else branch the XAML default would leave it visible.
                btnPayments.IsVisible = true;
            }
            else
            {
                btnPayments.IsVisible = false;
            }

        }
        private async void btnBalance_Clicked(object sender, EventArgs e)
        {
            // Each handler awaits navigation by page name, and the names must match those known to
            // NavigationService.
            await navigationService.Navigate("BalancePage");
        }

        private async void btnTransactions_Clicked(object sender, EventArgs e)
        {
            await navigationService.Navigate("TransactionsPage");
        }

        private async void btnPayments_Clicked(object sender, EventArgs e)
        {
            await navigationService.Navigate("ReportPaymentsPage");
        }


        //Controla el evento de la navegacion.
        protected override bool OnBackButtonPressed()
        {
            // While the flag is true, further back presses do nothing except being consumed.
            if (!Constants.OPEN_PAGE)
            {

                // The popup is awaited inside a main-thread action because this override must
                // return its bool at once.
                //Bandera para controlar la pagina abierta al dar volver.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Ir al pop up para desplegar el mensaje de cerrar la aplicacion.
                    bool answer = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                                        Dictionary.LABEL_QUESTION_VALUE,
                                        Dictionary.LABEL_BUTTON_YES_VALUE,
                                        Dictionary.LABEL_BUTTON_NO_VALUE);

                    if (answer)
                    {
                        await navigationService.Navigate("");
                    }

                    // The flag is cleared after the popup closes, whatever the answer, so a later
                    // back press can ask again.
                    Constants.OPEN_PAGE = false;

                });
            }

            // Returning true stops the platform's default back handling in every case.
            return true;
        }

        private async void btnTransfers_Clicked(object sender, EventArgs e)
        {
            await navigationService.Navigate("TransfersPage");
        }

        private async void btnTransfersReceived_Clicked(object sender, EventArgs e)
        {
            await navigationService.Navigate("TransfersReceivedPage");
        }

        private async void btnSales_Clicked(object sender, EventArgs e)
        {
            await navigationService.Navigate("SalesPage");
        }
    }
}
