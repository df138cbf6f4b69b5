/*
 * Code-behind for a report page where the user picks a day and the transfers for that day are
 * fetched. The constructor binds the page to itself so that IsBusy shows the busy overlay.
 * OnAppearing writes the today and yesterday date strings into hidden entries. A tap on a segment
 * either passes that day to GenerateReport or opens the hidden DatePicker, whose DateSelected
 * handler builds its own string and passes the picked day. GenerateReport fetches on a worker thread and then either navigates or shows the no-records image. The shared
 * Constants.OPEN_PAGE flag keeps the tap and back handlers from running twice at once.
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
    public partial class TransfersPage : ContentPage
    {
        private ApiService apiService;
        private DialogService dialogService;
        private NavigationService navigationService;

        public TransfersPage()
        {
            InitializeComponent();
            // The overlay's IsVisible bindings to IsBusy resolve against this page, so setting
            // IsBusy to true here keeps the overlay up until OnAppearing finishes.
            BindingContext = this;

            IsBusy = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // InitializeControls contains no await, so it finishes before IsBusy is cleared.
            await InitializeControls();

            IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Records "ReportsPage" in the shared Constants whenever this page leaves the screen.
            Constants.ACTUAL_PAGE = "ReportsPage";
        }

        private async Task InitializeControls()
        {
            lblReports.Text = Dictionary.LABEL_REPORTS_VALUE;
            lblTransfers.Text = Dictionary.LABEL_TRANSFER_VALUE;
            lblToday.Text = Dictionary.LABEL_TODAY_VALUE;
            lblYesterday.Text = Dictionary.LABEL_YESTERDAY_VALUE;
            lblOtherDay.Text = Dictionary.LABEL_OTHER_DAY_VALUE;

            // Must run before any tap, because btnDate_Clicked reads the today and yesterday text
            // that this call fills in.
            CargarRepInicial();

            // Resets each inner segment StackLayout to the unselected color; the casts need every
            // child of gdDates, and every child of those, to be a StackLayout, as the XAML lays
            // them out.
            foreach (var child in gdDates.Children)
            {
                foreach (var child2 in ((StackLayout)child).Children)
                {
                    ((StackLayout)child2).SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                }
            }
        }

        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            // A second tap is ignored while the flag is set; the finally block clears the flag
            // even if an exception is thrown.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    slReporte.IsVisible = false;
                    fReportDate.Text = string.Empty;

                    // The sender is the outer segment StackLayout that owns the
                    // TapGestureRecognizer.
                    StackLayout stk = (StackLayout)sender;

                    foreach (var child in gdDates.Children)
                    {
                        foreach (var child2 in ((StackLayout)child).Children)
                        {
                            ((StackLayout)child2).SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                        }
                    }

                    foreach (var child in stk.Children)
                    {
                        ((StackLayout)child).SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportSelectedBackgroundColor");
                    }

                    // Parameter is the recognizer's CommandParameter, which is "hoy", "ayer" or
                    // "otra".
                    fDateSelect.Text = ((TappedEventArgs)e).Parameter.ToString();

                    if (((TappedEventArgs)e).Parameter.ToString().Equals("hoy"))
                    {
                        lblDate.Text = fReportDateToday.Text;

                        GenerateReport(DateTime.Today);
                    }
                    else if (((TappedEventArgs)e).Parameter.ToString().Equals("ayer"))
                    {
                        lblDate.Text = fReportDateYesterday.Text;

                        GenerateReport(DateTime.Today.AddDays(-1));
                    }
                    else
                    {
                        // Opening the picker by focus sends the chosen date to date_DateSelected;
                        // on iOS the focus call is posted to the main thread.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            Device.BeginInvokeOnMainThread(() => date.Focus());
                        }
                        else
                        {
                            date.Focus();
                        }
                    }

                    // The results area is shown for all three segments, including "otra" before a
                    // date has been picked.
                    if (!slReporte.IsVisible)
                    {
                        slReporte.IsVisible = true;
                    }
                }
                catch (Exception ex)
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
                // A date equal to today is ignored, so the today segment is the only way to get
                // today's report; the reset of date.Date to now in GenerateReport also produces no
                // second report because of this check.
                if (!(date.Date.Day == DateTime.Now.Day && date.Date.Month == DateTime.Now.Month && date.Date.Year == DateTime.Now.Year))
                {
                    // Zero-pads the day and keeps the first three letters of the current culture's
                    // month name (all of a shorter one) in upper case; for example, day 5 of
                    // month 3 in an English culture gives "05/MAR/" followed by the four-digit
                    // year.
                    fReportDate.Text = string.Format("{0}/{1}/{2}", date.Date.Day >= 10 ? string.Format("{0}", date.Date.Day) : string.Format("0{0}", date.Date.Day), String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Date.Month).Take(3)).ToUpper(), date.Date.Year);

                    lblDate.Text = fReportDate.Text;

                    GenerateReport(date.Date);

                    if (!slReporte.IsVisible)
                    {
                        slReporte.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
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
                    // The same date is passed as both start and end, and the call runs on the
                    // thread pool so the UI thread is not blocked.
                    string strReport = await Task.Run(() => apiService.TransfersReport(dtReportDate, dtReportDate));

                    // A null result, an empty result or the text "[]" all count as no records.
                    if (!string.IsNullOrEmpty(strReport) && !strReport.Equals("[]"))
                    {
                        lblNoDatos.IsVisible = false;

                        // The fields are joined with '|' as title, date label, "0" and the raw
                        // report.
                        string strResult = string.Format("{0}|{1}|{2}|{3}", Dictionary.LABEL_TRANSFER_VALUE, lblDate.Text, "0", strReport);

                        await navigationService.Navigate("ReportResultPage", strResult);
                    }
                    else
                    {
                        lblNoDatos.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_TRANSFERS_ERROR_LOAD_GRID_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            finally
            {
                IsBusy = false;

                // DateSelected fires only when the date changes, so this reset lets the same
                // custom date be picked again.
                date.Date = DateTime.Now;
            }
        }

        private void CargarRepInicial()
        {
            string MonthToday = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            // Yesterday's month and year come from AddDays(-1), so on the first of a month they
            // are those of the previous month, and on January 1 of the previous year.
            string MonthYesterday = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.AddDays(-1).Month).Take(3)).ToUpper();

            fReportDateToday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.Day >= 10 ? string.Format("{0}", DateTime.Now.Day) : string.Format("0{0}", DateTime.Now.Day), MonthToday, DateTime.Now.Year);
            fReportDateYesterday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.AddDays(-1).Day >= 10 ? string.Format("{0}", DateTime.Now.AddDays(-1).Day) : string.Format("0{0}", DateTime.Now.AddDays(-1).Day), MonthYesterday, DateTime.Now.AddDays(-1).Year);
            date.Date = DateTime.Now;
        }

        /// <summary>
        /// Always returns true, so the system back action never pops the page itself; the question
        /// popup is posted to the main thread instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                // The flag is set before the action is posted, so it covers a second press and
                // the whole time the popup is open.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool resp = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

                    if (resp)
                    {
                        // A yes answer calls Navigate with an empty route and a null parameter.
                        await navigationService.Navigate(String.Empty, null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }
    }
}
