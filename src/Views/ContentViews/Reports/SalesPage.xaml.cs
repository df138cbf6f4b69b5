/*
 * Runs a sales report screen. The user sets a start and an end date through two hidden date
 * pickers, and each choice is shown as text in a disabled entry. The generate button takes the
 * pickers' dates and checks the range. It then fetches the report off the UI thread and
 * either navigates with a pipe-joined parameter string or shows the no-records image. The IsBusy
 * flag drives the bound overlay. It stays set from construction until OnAppearing has filled the
 * controls, and again while a report is generated.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesPage : ContentPage
    {
        /// <summary>
        /// Each service is created once per page instance in the constructor and shared by every
        /// handler below.
        /// </summary>
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;

        public SalesPage()
        {
            InitializeComponent();

            // Binding to the page itself lets the XAML overlay's IsVisible="{Binding IsBusy}"
            // follow this page's IsBusy, so setting it on the next line shows the overlay at once.
            BindingContext = this;
            IsBusy = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // InitializeControls contains no await, so it finishes synchronously before IsBusy is
            // cleared.
            await InitializeControls();

            IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stores the page name in a shared static field when this page leaves the screen.
            Constants.ACTUAL_PAGE = "ReportsPage";
        }

        private async Task InitializeControls()
        {
            lblReport.Text = Dictionary.LABEL_REPORTS_VALUE;
            lblSales.Text = Dictionary.LABEL_SALES_VALUE;
            lblStartDate.Text = Dictionary.LABEL_START_DATE_VALUE;
            fReportDateStart.Placeholder = Dictionary.LABEL_SELECT_VALUE;
            lblEndDate.Text = Dictionary.LABEL_END_DATE_VALUE;
            fReportDateEnd.Placeholder = Dictionary.LABEL_SELECT_VALUE;
            btnGenerar.Text = Dictionary.LABEL_BUTTON_GENERATE_VALUE;

            // Both entries start as today's date in the format the date handlers use. For example,
            // day 7 of a month whose name begins with "Mar" gives "07/MAR/" followed by the year;
            // a month name shorter than three letters is kept whole.
            var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            fReportDateStart.Text = fReportDateEnd.Text = string.Format("{0}/{1}/{2}", DateTime.Now.Day < 10 ? string.Format("0{0}", DateTime.Now.Day) : string.Format("{0}", DateTime.Now.Day), month, DateTime.Now.Year);
            // The hidden pickers are set to match, so opening one starts on the date the entry
            // shows.
            dateStart.Date = DateTime.Now;
            dateEnd.Date = DateTime.Now;
            lblDate.Text = fReportDateStart.Text + " - " + fReportDateEnd.Text;
        }

        private async void dateStart_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // Any exception while building the text is caught and shown as the select-date
                // alert.
                var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateStart.Date.Month).Take(3)).ToUpper();
                fReportDateStart.Text = string.Format("{0}/{1}/{2}", dateStart.Date.Day < 10 ? string.Format("0{0}", dateStart.Date.Day) : string.Format("{0}", dateStart.Date.Day), month, dateStart.Date.Year);
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        private async void dateEnd_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                var month = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateEnd.Date.Month).Take(3)).ToUpper();
                fReportDateEnd.Text = string.Format("{0}/{1}/{2}", dateEnd.Date.Day < 10 ? string.Format("0{0}", dateEnd.Date.Day) : string.Format("{0}", dateEnd.Date.Day), month, dateEnd.Date.Year);
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        private async void btnGenerar_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            try
            {
                // The dialog appears only when both texts are empty; otherwise parsing is
                // attempted.
                if (string.IsNullOrEmpty(fReportDateStart.Text) && string.IsNullOrEmpty(fReportDateEnd.Text))
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_DATES_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    return;
                }

                // The dates are taken from the pickers the texts were written from, not parsed
                // back from the texts.
                var reportDateStart = dateStart.Date;
                var reportDateEnd = dateEnd.Date;

                if (reportDateEnd < reportDateStart)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_END_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    return;
                }

                lblDate.Text = fReportDateStart.Text + " - " + fReportDateEnd.Text;
                if (!slReporte.IsVisible)
                {
                    slReporte.IsVisible = true;
                }

                // The API is called only when neither parsed value equals default(DateTime).
                if (reportDateStart != default(DateTime) && reportDateEnd != default(DateTime))
                {
                    // Task.Run keeps the service call off the UI thread while the busy overlay is
                    // showing.
                    string json = await Task.Run(() => apiService.SalesReport(reportDateStart, reportDateEnd));
                    if (!string.IsNullOrEmpty(json))
                    {
                        lblNoDatos.IsVisible=false;
                        // The result page gets one string made of the sales label, the date range,
                        // a literal 0 and the JSON, joined by "|".
                        var par = Dictionary.LABEL_SALES_VALUE + "|" + lblDate.Text + "|0|" + json;
                        await navigationService.Navigate("ReportResultPage", par);
                        return;
                    }
                    else {
                        lblNoDatos.IsVisible=true;
                    }
                }
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SALES_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            finally
            {
                // Runs on every path, including the early returns after the validation alerts, so
                // the overlay is always hidden again.
                IsBusy = false;
            }
        }

        private void Dates_Tapped(object sender, EventArgs e)
        {
            // The parameter is the tap recognizer's CommandParameter from the XAML. "start" opens
            // the start picker, and any other value opens the end picker.
            if (((TappedEventArgs)e).Parameter.Equals("start"))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS the focus call is queued to the main thread instead of running inside
                    // the tap handler.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        dateStart.Focus();
                    });
                }
                else
                {
                    dateStart.Focus();
                }
            }
            else
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        dateEnd.Focus();
                    });
                }
                else
                {
                    dateEnd.Focus();
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The shared OPEN_PAGE flag stops a second question popup while one is open. It is set
            // before the action is queued, so a second press before it runs is skipped too.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        // On "yes", Navigate is called with an empty page name and no parameter.
                        await navigationService.Navigate("", null);
                    }
                    Constants.OPEN_PAGE = false;
                });
            }

            // Returning true always stops the platform's default back handling, whatever the popup
            // answer is.
            return true;
        }
    }
}
