/*
 * Lets the seller choose a transaction type and a day, then fetches that day's transactions report
 * and either opens the results page with it or shows a no-records image. On first appearance
 * CargarRepInicial fills hidden entries with today's and yesterday's date text and a default type.
 * Tapping a date segment or picking a date leads to GenerateReport with that day. GenerateReport
 * calls the API off the UI thread and navigates. The shared Constants.OPEN_PAGE flag
 * keeps taps, the type popup and back-button handling from overlapping.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Services;
using System.Globalization;
using Xamarin.Essentials;
using XamarinTordaRioApp.Models;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsPage : ContentPage
    {
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;

        public TransactionsPage()
        {
            InitializeComponent();
            // Binding to the page itself is what lets the XAML overlay and progress view, both
            // bound to IsBusy, show while the page initializes.
            BindingContext = this;
            IsBusy = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

        }

        /// <summary>
        /// Being async void, the base lifecycle does not wait for this; IsBusy is cleared only once
        /// InitializeControls has completed.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await InitializeControls();
            IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs whenever this page leaves the screen, so ACTUAL_PAGE reads "ReportsPage"
            // afterwards whatever page follows.
            Constants.ACTUAL_PAGE = "ReportsPage";
        }

        private async Task InitializeControls()
        {
            lblReport.Text = Dictionary.LABEL_REPORTS_VALUE;
            lblTransactions.Text = Dictionary.LABEL_TRANSACTIONS_VALUE;
            etyProductText.Placeholder = Dictionary.LABEL_SELECT_VALUE;
            lblToday.Text = Dictionary.LABEL_TODAY_VALUE;
            lblYesterday.Text = Dictionary.LABEL_YESTERDAY_VALUE;
            lblOtherDate.Text = Dictionary.LABEL_OTHER_DAY_VALUE;

            // An empty hidden type code means defaults were never loaded, so the first appearance
            // loads them; later appearances keep the chosen type and only clear the date
            // highlight.
            if (string.IsNullOrEmpty(etyProductCode.Text))
            {
                CargarRepInicial();
            }
            else
            {
                // gdDates holds three outer segment borders, each with one inner StackLayout whose
                // background marks selection; this sets all of them to unselected.
                foreach (StackLayout item in gdDates.Children)
                {
                    foreach (StackLayout item2 in item.Children)
                    {
                        item2.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                    }
                }
            }            
        }

        private async void btnDate_Clicked(System.Object sender, System.EventArgs e)
        {
            // While OPEN_PAGE is set, further taps are ignored until the finally clears it.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    fReportDate.Text = string.Empty;

                    // The sender is the outer segment that owns the TapGestureRecognizer; its
                    // inner StackLayout gets the selected color after all three are reset.
                    StackLayout stlContainer = (StackLayout)sender;

                    foreach (StackLayout item in gdDates.Children)
                    {
                        foreach (StackLayout item2 in item.Children)
                        {
                            item2.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                        }
                    }

                    foreach (StackLayout stl in stlContainer.Children)
                    {
                        stl.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportSelectedBackgroundColor");
                    }

                    // The parameter is the segment's CommandParameter from the XAML: "hoy", "ayer"
                    // or "otra".
                    fDateSelect.Text = (((TappedEventArgs)e).Parameter.ToString());

                    if (((TappedEventArgs)e).Parameter.ToString().Equals("hoy"))
                    {
                        lblDate.Text = fReportDateToday.Text;
                        // GenerateReport is async void and not awaited, so the finally below
                        // clears OPEN_PAGE before the request completes.
                        if (!string.IsNullOrEmpty(etyProductCode.Text))
                            GenerateReport(DateTime.Today, etyProductCode.Text);
                    }
                    else if (((TappedEventArgs)e).Parameter.ToString().Equals("ayer"))
                    {
                        lblDate.Text = fReportDateYesterday.Text;
                        if (!string.IsNullOrEmpty(etyProductCode.Text))
                            GenerateReport(DateTime.Today.AddDays(-1), etyProductCode.Text);
                    }
                    else
                    {
                        // "otra" opens the hidden DatePicker by focusing it, and the report then
                        // comes from date_DateSelected; on iOS the focus call is posted to the
                        // main thread.
                        if (Device.RuntimePlatform.Equals(Device.iOS))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                date.Focus();
                            });
                        }
                        else
                        {
                            date.Focus();
                        }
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

        private async void date_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            try
            {
                // GenerateReport resets date.Date to now when it ends, which raises DateSelected
                // again; comparing day, month and year with today skips that event, so picking
                // today through the picker fetches nothing.
                if (date.Date.Day != DateTime.Now.Day || date.Date.Month != DateTime.Now.Month || date.Date.Year != DateTime.Now.Year)
                {
                    string monthName = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Date.Month).Take(3)).ToUpper();

                    // Builds the same text as CargarRepInicial: the day padded to two digits, so 7
                    // gives "07" and 12 stays "12"; then the first three letters of the current
                    // culture's month name in upper case; then the year.
                    fReportDate.Text = string.Format("{0}/{1}/{2}", (date.Date.Day >= 10 ? string.Format("{0}", date.Date.Day) : string.Format("0{0}", date.Date.Day)), monthName, date.Date.Year);
                    lblDate.Text = fReportDate.Text;
                    GenerateReport(date.Date, etyProductCode.Text);
                }
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        private async void GenerateReport(DateTime dtReportDate, string SPT_ID)
        {
            IsBusy = true;

            try
            {
                if (string.IsNullOrEmpty(SPT_ID))
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                else
                {
                    if (dtReportDate != default(DateTime))
                    {
                        // The API call runs on a worker thread with the same day as start and end;
                        // a type code that does not parse as an int also ends in the catch.
                        string strResponse = await Task.Run(() => apiService.TransactionsReport(dtReportDate, dtReportDate, int.Parse(SPT_ID)));

                        if (!string.IsNullOrEmpty(strResponse))
                        {
                            lblNoDatos.IsVisible = false;
                            // The results page receives one pipe-separated string: section title,
                            // displayed date, type code, then the raw server response.
                            string xParam = Dictionary.LABEL_TRANSACTIONS_VALUE + "|" + lblDate.Text + "|" + etyProductCode.Text + "|" + strResponse;
                            await navigationService.Navigate("ReportResultPage", xParam);
                        }
                        else
                            lblNoDatos.IsVisible = true;

                    }
                }
            }
            catch (Exception)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_TRANSACTIONS_ERROR_LOAD_GRID_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            finally
            {
                IsBusy = false;
                // Resetting the picker to now lets the same past day be picked again later, since
                // DateSelected fires only on a change.
                date.Date = DateTime.Now;
            }
        }

        private async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // The popup is keyed by "TransactionsPage" and yields a ListProducts item, or
                    // null when closed without a choice, in which case nothing changes.
                    object response = await dialogService.ShowListViewPopup("", "TransactionsPage", "", false);
                    if(response!=null)
                    {
                        var product = (ListProducts)response;
                        // The item value goes to the hidden entry used for the API call, and the
                        // item text goes to the visible one.
                        etyProductCode.Text = product.itemValue;
                        etyProduct.Text = product.itemText;
                        etyProductText.Text = product.itemText;

                        // Clearing the selected date, the no-records image and the highlight means
                        // a date segment must be tapped again to fetch for the new type.
                        fDateSelect.Text = string.Empty;
                        lblNoDatos.IsVisible = false;

                        foreach (StackLayout item in gdDates.Children)
                        {
                            foreach (StackLayout item2 in item.Children)
                            {
                                item2.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_TYPE_TRANSACTION_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        private void CargarRepInicial()
        {
            string strMesActual = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            // Yesterday's month and year come from AddDays(-1), so on the first day of a month the
            // text rolls back to the previous month, and on the first day of a year to the
            // previous year.
            string strMesAyer = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.AddDays(-1).Month).Take(3)).ToUpper();

            fReportDateToday.Text = string.Format("{0}/{1}/{2}", (DateTime.Now.Day >= 10 ? string.Format("{0}", DateTime.Now.Day) : string.Format("0{0}", DateTime.Now.Day)), strMesActual, DateTime.Now.Year);
            fReportDateYesterday.Text = string.Format("{0}/{1}/{2}", (DateTime.Now.AddDays(-1).Day >= 10 ? string.Format("{0}", DateTime.Now.AddDays(-1).Day) : string.Format("0{0}", DateTime.Now.AddDays(-1).Day)), strMesAyer, DateTime.Now.AddDays(-1).Year);
            date.Date = DateTime.Now;
            // Type code "1" with the TAE label is the default until the seller picks another type.
            etyProductCode.Text = "1";
            etyProduct.Text = Dictionary.LABEL_TAE_VALUE;
            etyProductText.Text = Dictionary.LABEL_TAE_VALUE;
        }

        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                // The flag is set before the action is posted, so it blocks a second press and the
                // other handlers until the question popup closes.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            // Returning true always consumes the hardware back press; a yes answer navigates to
            // MAPA_PAGE rather than popping this page.
            return true;
        }
    }
}
