/*
 * Drives a report screen where hidden entries hold preformatted today and yesterday dates, and the
 * three segment taps or the date picker choose one of them. GenerateReport takes the chosen day,
 * fetches that day's received transfers, and then either navigates to a
 * result page or reveals the empty-state image. The shared Constants.OPEN_PAGE flag keeps a
 * segment tap and the back-button dialog from running together. IsBusy is bound by the XAML to a
 * busy overlay, so setting it shows or hides the progress layer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransfersReceivedPage : ContentPage
    {
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;

        public TransfersReceivedPage()
        {
            InitializeComponent();
            // The XAML binds the overlay's visibility to IsBusy, so the page must be its own
            // binding context; IsBusy starts true so the overlay covers the page until OnAppearing
            // finishes.
            BindingContext = this;
            IsBusy = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await InitializeControls();
            IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Sets the shared current-page marker to ReportsPage whenever this page is hidden.
            Constants.ACTUAL_PAGE = "ReportsPage";
        }

        private async Task InitializeControls()
        {
            lblReports.Text = Dictionary.LABEL_REPORTS_VALUE;
            lblTransfers.Text = Dictionary.LABEL_TRANSFER_RECEIVED_VALUE;
            lblToday.Text = Dictionary.LABEL_TODAY_VALUE;
            lblYesterday.Text = Dictionary.LABEL_YESTERDAY_VALUE;
            lblOtherDay.Text = Dictionary.LABEL_OTHER_DAY_VALUE;

            // Fills the hidden today and yesterday entries that the first two segments read their
            // dates from.
            CargarRepInicial();

            // Each grid child is an outer bordered StackLayout whose child is the inner coloured
            // StackLayout; only the inner ones are recoloured, which clears any earlier highlight.
            foreach (var stack in gdDates.Children)
            {
                foreach (var item in ((StackLayout)stack).Children)
                {
                    ((StackLayout)item).SetDynamicResource(BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                }
            }
        }

        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            // While a tap or the back-button dialog holds OPEN_PAGE, further taps are ignored; the
            // finally block releases it even after an error.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // Hiding the result area first keeps an earlier empty-state image out of view
                    // while the new choice is handled; it is shown again at the end.
                    slReporte.IsVisible = false;
                    fReportDate.Text = string.Empty;

                    var stkPanel = (StackLayout)sender;

                    foreach (var stack in gdDates.Children)
                    {
                        foreach (var item in ((StackLayout)stack).Children)
                        {
                            ((StackLayout)item).SetDynamicResource(BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                        }
                    }

                    foreach (var item in stkPanel.Children)
                    {
                        ((StackLayout)item).SetDynamicResource(BackgroundColorProperty, "SegmentStackReportSelectedBackgroundColor");
                    }

                    // The parameter comes from the XAML CommandParameter: hoy, ayer or otra.
                    fDateSelect.Text = ((TappedEventArgs)e).Parameter.ToString();

                    if (((TappedEventArgs)e).Parameter.ToString().Equals("hoy"))
                    {
                        lblDate.Text = fReportDateToday.Text;
                        // GenerateReport is async void and not awaited, so this method and its
                        // finally continue while the request runs.
                        GenerateReport(DateTime.Today);
                    }
                    else if (((TappedEventArgs)e).Parameter.ToString().Equals("ayer"))
                    {
                        lblDate.Text = fReportDateYesterday.Text;
                        GenerateReport(DateTime.Today.AddDays(-1));
                    }
                    else
                    {
                        // For otra the hidden DatePicker is focused to open its native dialog, and
                        // date_DateSelected then produces the report; on iOS the focus is posted
                        // to the main thread.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            Device.BeginInvokeOnMainThread(
                                () =>
                                {
                                    date.Focus();
                                });
                        }
                        else
                        {
                            date.Focus();
                        }
                    }

                    if (!slReporte.IsVisible)
                    {
                        slReporte.IsVisible = true;
                    }
                }
                catch (Exception)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        private async void date_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // A pick of today does nothing, which also stops GenerateReport's reset of the
                // picker to now from starting a second report; today is served by the first
                // segment.
                if (date.Date.Day != DateTime.Now.Day || date.Date.Month != DateTime.Now.Month || date.Date.Year != DateTime.Now.Year)
                {
                    var dtfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                    // The month abbreviation is the first three letters of the current culture's
                    // month name, upper-cased, so in an English culture March gives MAR.
                    var strMonth = String.Concat(dtfi.GetMonthName(date.Date.Month).Take(3)).ToUpper();

                    // Builds the same day/MON/year text as CargarRepInicial, padding single-digit
                    // days: day 7 gives 07, day 12 stays 12.
                    fReportDate.Text = string.Format("{0}/{1}/{2}", date.Date.Day >= 10 ? string.Format("{0}", date.Date.Day) : string.Format("0{0}", date.Date.Day),
                                                                    strMonth, date.Date.Year);
                    lblDate.Text = fReportDate.Text;
                    GenerateReport(date.Date);

                    if (!slReporte.IsVisible)
                    {
                        slReporte.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        private async void GenerateReport(DateTime dtReportDate)
        {
            IsBusy = true;

            try
            {
                if (dtReportDate != default(DateTime))
                {
                    // The request runs on a pool thread with the chosen day as both start and end.
                    var strService = await Task.Run(() => apiService.TransfersReceivedReport(dtReportDate, dtReportDate));

                    // A null, empty or literal [] reply counts as no records and shows the
                    // empty-state image.
                    if (!string.IsNullOrEmpty(strService) && !strService.Equals("[]"))
                    {
                        lblNoDatos.IsVisible = false;

                        // The result page gets one pipe-separated string holding the report title,
                        // the display date, a 0 field and the raw service reply; both callers set
                        // lblDate before calling.
                        var strParameter = Dictionary.LABEL_TRANSFER_RECEIVED_VALUE + "|" + lblDate.Text + "|0|" + strService;

                        await navigationService.Navigate("ReportResultPage", strParameter);
                    }
                    else
                    {
                        lblNoDatos.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            finally
            {
                IsBusy = false;
                // Resetting the picker to now lets a later pick of the same past date count as a
                // change and fire DateSelected again.
                date.Date = DateTime.Now;
            }
        }

        private void CargarRepInicial()
        {
            var dtfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            var strMonth = String.Concat(dtfi.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            // Yesterday comes from AddDays(-1), so on the first day of a month its month rolls
            // back, and on the first day of a year its year does too.
            var strMonthYesterday = String.Concat(dtfi.GetMonthName(DateTime.Now.AddDays(-1).Month).Take(3)).ToUpper();

            fReportDateToday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.Day >= 10 ? string.Format("{0}", DateTime.Now.Day) : string.Format("0{0}", DateTime.Now.Day),
                                                                 strMonth, DateTime.Now.Year);

            fReportDateYesterday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.AddDays(-1).Day >= 10 ? string.Format("{0}", DateTime.Now.AddDays(-1).Day) : string.Format("0{0}", DateTime.Now.AddDays(-1).Day),
                                                                     strMonthYesterday, DateTime.Now.AddDays(-1).Year);
            date.Date = DateTime.Now;
        }

        protected override bool OnBackButtonPressed()
        {
            // OPEN_PAGE stops a second dialog from opening while one is open or while a segment
            // tap is being handled.
            if (!Constants.OPEN_PAGE)
            {
                // The override must return at once, so the awaited dialog is posted to the main
                // thread.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        // When the user answers yes, it navigates with an empty page name and no
                        // parameter.
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            // Returning true always consumes the hardware back press, so the platform never pops
            // this page itself.
            return true;
        }
    }
}
