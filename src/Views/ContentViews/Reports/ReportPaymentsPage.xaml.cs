/*
 * Runs a payments report screen: the user picks a status from a list popup and a date from three
 * segments or a hidden picker, and those become a report request whose non-empty result opens a
 * results page. Hidden Entry controls hold the page state, such as the chosen status value and the
 * preformatted today and yesterday date strings, and the handlers read them from there. The static
 * Constants.OPEN_PAGE flag keeps a second tap handler or popup from starting while one is running.
 * IsBusy is bound to the overlay layers and shows a busy indicator during startup and during each
 * request.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.Reports {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReportPaymentsPage : ContentPage {
		/// <summary>
		/// Created once in the constructor and reused by every handler on this page instance.
		/// </summary>
		ApiService apiService;
		DialogService dialogService;
		NavigationService navigationService;

		public ReportPaymentsPage() {
			InitializeComponent();
			// The page is its own binding context, so the XAML IsBusy bindings on bgLayer and
			// frameLayer follow this page's IsBusy; setting it to true keeps the overlay up until
			// OnAppearing finishes.
			BindingContext = this;
			IsBusy = true;
			apiService = new ApiService();
			dialogService = new DialogService();
			navigationService = new NavigationService();
		}

		protected override async void OnAppearing() {
			base.OnAppearing();
			await InitializeControls();
			IsBusy = false;
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
			Constants.ACTUAL_PAGE = "ReportsPage";
		}

		async Task InitializeControls() {
			lblReport.Text = Dictionary.LABEL_REPORTS_VALUE;
			lblPayments.Text = Dictionary.LABEL_PAYMENTS_VALUE;
			etyPaymentText.Placeholder = Dictionary.LABEL_SELECT_VALUE;
			lblToday.Text = Dictionary.LABEL_TODAY_VALUE;
			lblYesterday.Text = Dictionary.LABEL_YESTERDAY_VALUE;
			lblOtherDate.Text = Dictionary.LABEL_OTHER_DAY_VALUE;
			gdDates.IsVisible = false;

			// An empty status means no status has been chosen yet, so the today and yesterday
			// strings are built; once a status is set, returning to the page only clears the
			// segment highlight.
			if(string.IsNullOrEmpty(etyPaymentsStatus.Text)) {
				CargarRepInicial();
			}else {
				foreach(StackLayout sl in gdDates.Children) {
					foreach(StackLayout sl2 in sl.Children) {
						sl2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
					}
				}
			}
		}

		/// <summary>
		/// The sender is the outer bordered StackLayout that holds the recognizer, and its only
		/// child is the inner StackLayout, whose background marks the selection.
		/// </summary>
		async void btnDate_Clicked(System.Object sender, System.EventArgs e) {
			if(!Constants.OPEN_PAGE) {
				Constants.OPEN_PAGE = true;
				try {
					fReportDate.Text = string.Empty;
					StackLayout selectedSegment = (StackLayout)sender;

					foreach(StackLayout sl in gdDates.Children) {
						foreach(StackLayout sl2 in sl.Children) {
							sl2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
						}
					}

					foreach(StackLayout sl2 in selectedSegment.Children) {
						sl2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SegmentStackReportSelectedBackgroundColor");
					}

					// CommandParameter comes from XAML and is "hoy", "ayer" or "otra"; any other
					// value falls through to opening the picker.
					fDateSelect.Text = ((TappedEventArgs)e).Parameter.ToString();

					if(((TappedEventArgs)e).Parameter.ToString().Equals("hoy")) {
						// lblDate is set before GenerateReport because GenerateReport puts
						// lblDate.Text into the string it passes to the results page.
						lblDate.Text = fReportDateToday.Text;
						if(!string.IsNullOrEmpty(etyPaymentsStatus.Text)) {
							GenerateReport(DateTime.Today, etyPaymentsStatus.Text);
						}
					}else if(((TappedEventArgs)e).Parameter.ToString().Equals("ayer")) {
						lblDate.Text = fReportDateYesterday.Text;
						if(!string.IsNullOrEmpty(etyPaymentsStatus.Text)) {
							GenerateReport(DateTime.Today.AddDays(-1), etyPaymentsStatus.Text);
						}
					}else {
						// On iOS the focus call is queued on the main thread; focusing the hidden
						// DatePicker opens its native dialog, and the report then comes from
						// date_DateSelected.
						if(Device.RuntimePlatform == "iOS") {
							Device.BeginInvokeOnMainThread(() => {
								date.Focus();
							});
						}else {
							date.Focus();
						}
					}
				}catch(Exception ex) {
					await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
				}finally{
					// GenerateReport is async void and is not awaited, so the flag is released
					// once the request has started, not when it ends.
					Constants.OPEN_PAGE = false;
				}
			}
		}

		async void date_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e) {
			try {
				// GenerateReport ends by setting the picker back to today, which raises this event
				// again; skipping today's date stops that reset from starting another report, and
				// it also means choosing today here does nothing.
				if(date.Date.Day != DateTime.Now.Day || date.Date.Month != DateTime.Now.Month || date.Date.Year != DateTime.Now.Year) {
					var mes = CultureInfo.CurrentCulture.DateTimeFormat;
					string nombre_mes = String.Concat(mes.GetMonthName(date.Date.Month).Take(3)).ToUpper();
					// Builds the same text form as CargarRepInicial: in an English culture, day 5
					// of March gives "05/MAR/" followed by the four-digit year.
					fReportDate.Text = string.Format("{0}/{1}/{2}", date.Date.Day >= 10 ? string.Format("{0}", date.Date.Day) : string.Format("0{0}", date.Date.Day),
													 nombre_mes,
													 date.Date.Year);
					lblDate.Text = fReportDate.Text;
					GenerateReport(date.Date, etyPaymentsStatus.Text);
				}
			}catch(Exception ex) {
				await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_DATE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}
		}

		async void GenerateReport(DateTime dtReportDate, string statusPayment) {
			IsBusy = true;
			try {
				if(string.IsNullOrEmpty(statusPayment)) {
					await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
					// The finally block still runs after this return, so the overlay is cleared
					// and the picker is reset.
					return;
				}

				if(dtReportDate != default(DateTime)) {
					// The same date is passed as both range bounds, so the report covers one day;
					// a status that is not numeric throws into the catch.
					var result = await Task.Run(() => apiService.PaymentsReport(dtReportDate, dtReportDate, int.Parse(statusPayment)));
					if(!string.IsNullOrEmpty(result)) {
						lblNoDatos.IsVisible = false;
						// Fields are joined with "|" in this order: label plus status text, shown
						// date, 24, the server result, and the status value.
						string title_report = Dictionary.LABEL_PAYMENTS_VALUE +" "+etyPayment.Text+ "|" + lblDate.Text + "|" + 24 + "|" + result + "|"+etyPaymentsStatus.Text;
						await navigationService.Navigate("ReportResultPage", title_report);
					}else {
						lblNoDatos.IsVisible = true;
					}
				}
			}catch(Exception ex) {
				await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_PAYMENTS_ERROR_LOAD_GRID_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}finally{
				IsBusy = false;
				// Setting the picker back to today prepares the next pick to raise DateSelected,
				// and the today check keeps this reset from looping.
				date.Date = DateTime.Now;
			}
		}

		async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e) {
			if(!Constants.OPEN_PAGE) {
				Constants.OPEN_PAGE = true;
				try {
					// A null result means the popup closed without a choice, and the page state is
					// left unchanged.
					var objResultSelect = await dialogService.ShowListViewPopup("", "PaymentsPage", "");
					if(objResultSelect != null) {
						ListProducts lpPayment = (ListProducts)objResultSelect;
						etyPaymentsStatus.Text = lpPayment.itemValue;
						etyPayment.Text = lpPayment.itemText;
						etyPaymentText.Text = lpPayment.itemText;
						fDateSelect.Text = string.Empty;
						lblNoDatos.IsVisible = false;

						foreach(StackLayout sl in gdDates.Children) {
							foreach(StackLayout sl2 in sl.Children) {
								sl2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
							}
						}

						// Status value "1" hides the date segments and requests today's report at
						// once; other statuses show the segments, unselected, and wait for a date
						// tap.
						if(lpPayment.itemValue.Equals("1")) {
							gdDates.IsVisible = false;
							lblDate.Text = fReportDateToday.Text;
							if(!string.IsNullOrEmpty(etyPaymentsStatus.Text)) {
								GenerateReport(DateTime.Today, etyPaymentsStatus.Text);
							}
						}else {
							gdDates.IsVisible = true;
							foreach(StackLayout sl in gdDates.Children) {
								foreach(StackLayout sl2 in sl.Children) {
									sl2.SetDynamicResource(VisualElement.BackgroundColorProperty, "SegmentStackReportBackgroundColor");
								}
							}
						}
					}
				}catch(Exception ex) {
					await dialogService.ShowAlertPopup(Dictionary.LABEL_REPORTS_ERROR_SELECT_STATUS_PAYMENTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
				}finally {
					Constants.OPEN_PAGE = false;
				}
			}
		}

		private void CargarRepInicial() {
			var mes = CultureInfo.CurrentCulture.DateTimeFormat;
			string nombre_mes = String.Concat(mes.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
			// AddDays(-1) rolls the month and year back too, so on the first of January,
			// yesterday's string holds December and the previous year.
			string nombre_mes_yesterday = String.Concat(mes.GetMonthName(DateTime.Now.AddDays(-1).Month).Take(3)).ToUpper();

			fReportDateToday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.Day >= 10 ? string.Format("{0}", DateTime.Now.Day) : string.Format("0{0}", DateTime.Now.Day),
												  nombre_mes,
												  DateTime.Now.Year);

			fReportDateYesterday.Text = string.Format("{0}/{1}/{2}", DateTime.Now.AddDays(-1).Day >= 10 ? string.Format("{0}", DateTime.Now.AddDays(-1).Day) : string.Format("0{0}", DateTime.Now.AddDays(-1).Day),
													  nombre_mes_yesterday,
													  DateTime.Now.AddDays(-1).Year);

			// Starting the picker at today means that picking any other day changes Date and
			// raises DateSelected.
			date.Date = DateTime.Now;
		}

		protected override bool OnBackButtonPressed() {
			if(!Constants.OPEN_PAGE) {
				// The override must return at once, so the question popup is queued on the main
				// thread; returning true always cancels the default back action, and the popup's
				// answer decides what happens.
				Constants.OPEN_PAGE = true;
				Device.BeginInvokeOnMainThread(async () => {
					if(await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE)) {
						await navigationService.Navigate("", null);
					}
					Constants.OPEN_PAGE = false;
				});
			}
			return true;
		}
	}
}
