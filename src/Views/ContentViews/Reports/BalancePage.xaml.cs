/*
 * Shows a client's current balance. On each appearance it relabels the page and grid headers from
 * Dictionary, then fetches balance JSON off the UI thread, deserializes it, and fills the labels
 * and a two-column grid with currency-formatted rows. IsBusy drives the XAML busy overlay: it is
 * set at construction and on reload, and cleared after every fetch, whether or not the fetch
 * succeeds. Back presses never leave directly; they open a yes/no popup guarded by the shared
 * Constants.OPEN_PAGE flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalancePage : ContentPage
    {
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;
        /// <summary>
        /// Grid rows reused across fetches: cleared at the start of GetData and handed to the grid
        /// once filled.
        /// </summary>
        List<Balance> opciones = new List<Balance>();

        public BalancePage()
        {
            InitializeComponent();
            // The XAML overlay binds IsBusy against this page, so setting it true here shows the
            // busy layer until GetData clears it.
            BindingContext = this;
            IsBusy = true;
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            await InitializeControls();
            // GetData is async void and not awaited, so OnAppearing returns while the fetch
            // continues; every appearance refetches.
            GetData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.ACTUAL_PAGE = "ReportsPage";
        }

        async Task InitializeControls()
        {
            lblReport.Text = Dictionary.LABEL_REPORTS_VALUE;
            lblBalanceTitle.Text = Dictionary.LABEL_CURRENT_BALANCE_VALUE;
            lblClient.Text = Dictionary.LABEL_ALIAS_CLIENT_VALUE;
            lblDate.Text = Dictionary.LABEL_CUTOFF_DATE_VALUE;

            // The description column is found by its bound property and the value column by its
            // XAML header text, then both headers get Dictionary text.
            var tcTitle = DataGrid.Columns.Where(x => x.PropertyName.Equals("Title")).FirstOrDefault();
            var tcValue = DataGrid.Columns.Where(x => x.Title.Equals("Valor")).FirstOrDefault();

            tcTitle.Title = Dictionary.LABEL_DESCRIPTION_VALUE;
            tcValue.Title = Dictionary.LABEL_VALUE_VALUE;
        }

        private void btnReload_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            GetData();
        }

        private async void GetData()
        {
            try
            {
                // The grid stays hidden while loading and is shown again only on success, so after
                // an error it remains hidden.
                slData.IsVisible = false;
                opciones.Clear();

				// Task.Run keeps the service call off the UI thread; the await resumes where
				// controls can be updated.
				string response = await Task.Run(() => apiService.GetCurrentBalance());
				var dt = JsonConvert.DeserializeObject<List<CurrentBalance>>(response);

                // Each item adds seven rows and overwrites the labels, so two items give 14 rows
                // with the second item's alias and date; an empty list shows an empty grid.
                foreach (CurrentBalance obj in dt)
                {
                    fClient.Text = obj.Client_Alias;
                    fDate.Text = obj.Balance_Date;
                    // Parsing and "c" formatting both use Constants.cultureInfo, so the service's
                    // numbers must match that culture; a failed parse lands in the catch.
                    lblBalance.Text = Convert.ToDecimal(obj.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);

                    opciones.Add(new Balance() { Title = Dictionary.LABEL_BALANCE_VALUE, Value = Convert.ToDecimal(obj.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_NOMINAL_SALE_VALUE, Value = Convert.ToDecimal(obj.Balance_Nominal_Sale, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_TRANSFERS_OUT_VALUE, Value = Convert.ToDecimal(obj.Balance_Transfer_Out, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_TRANSFERS_IN_VALUE, Value = Convert.ToDecimal(obj.Balance_Transfer_In, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_DISCOUNT_SALE_VALUE, Value = Convert.ToDecimal(obj.Balance_Discount_Sale, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_CHILD_EARNINGS_VALUE, Value = Convert.ToDecimal(obj.Balance_Child_Earnings, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                    opciones.Add(new Balance() { Title = Dictionary.LABEL_ACUMULATED_CHILD_EARNINGS_VALUE, Value = Convert.ToDecimal(obj.Balance_Acumulated_Child_Earnings, Constants.cultureInfo).ToString("c", Constants.cultureInfo) });
                        
                }

                DataGrid.ItemsSource = opciones;
                slData.IsVisible = true;
            }
            catch (Exception ex)
            {
                // Network, JSON and conversion failures all end in this one generic popup; the
                // exception is not inspected.
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_BALANCE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            finally
            {
                // Runs on both paths so the overlay never stays up.
                IsBusy = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The flag stops repeated back presses from stacking popups; it is set before the
            // await and reset after the answer and any navigation finish.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
					bool result = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

					if (result)
                        await navigationService.Navigate("", null);

                    Constants.OPEN_PAGE = false;
                });
            }

            // True always cancels the default back action; leaving happens only via the login
            // navigation.
            return true;
        }
    }
}
