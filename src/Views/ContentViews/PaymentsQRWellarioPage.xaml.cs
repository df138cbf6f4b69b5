/*
 * Runs a QR payment screen: the cashier types an amount on an on-screen keypad, the sale is
 * registered through ApiService, and a QR code is shown with a countdown until a payment
 * notification arrives, the time runs out or the sale is cancelled. The constructor parses the
 * product data, `Button_Clicked` feeds `ValidateAmount`, and `btnNext_Clicked` registers the sale
 * and starts a one-second timer. Each tick writes `Seconds`, and the page's own `PropertyChanged`
 * handler then checks `Constants.NotificationResponse` or the time left. `CleanControls` returns
 * the page to amount capture and clears the shared `UserConf.newSaleQrWellario` and
 * `Constants.NotificationResponse`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Utils;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using Newtonsoft.Json;
using ZXing.Net.Mobile.Forms;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsQRWellarioPage : ContentPage, INotifyPropertyChanged
    {
        ApiService apiService;
        NavigationService navigationService;
        DialogService dialogService;
        /// <summary>
        /// Length of a QR countdown in seconds (900 = 15 minutes); `timeQr` is set back to it
        /// whenever a countdown ends or is cancelled.
        /// </summary>
        private int timeDefault = 900;
        /// <summary>
        /// Seconds left on the current countdown; the timer callback decrements it and the
        /// `Seconds` handler treats 0 as a timeout.
        /// </summary>
        private int timeQr = 900;
        /// <summary>
        /// The running timer holds the source it captured at start, so swapping this field for a
        /// fresh source and cancelling the old one stops that timer and leaves a live source for
        /// the next QR.
        /// </summary>
        private CancellationTokenSource cancellationQr;
        /// <summary>
        /// Digit buffer of the amount being typed, at most 9 characters, with no decimal point.
        /// </summary>
        private string strAmount;
        private string strData;
        private string _Seconds;
        public string Seconds
        {
            get => _Seconds;
            set
            {
                _Seconds = value;
                // The setter calls the page's own `PropertyChanged` method directly, so each
                // assignment runs the timeout and notification checks in that method.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Seconds)));
            }
        }
        private bool _ShowBack;
        public bool ShowBack
        {
            get => _ShowBack;
            set
            {
                _ShowBack = value;
                // Routes through the same handler, which shows or hides the back button and
                // navigation bar to match.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ShowBack)));
            }
        }
        Random _random = new Random();
        private Label lblPaymentsQR, lblTotal, lblSeconds;
        private Entry eAmount, eProductCode, eProductFee;
        private Grid gdOptions;
        private StackLayout slCaptureAmount, slCodeQR, slVenta, frameLayer;
        private ZXingBarcodeImageView imgCode;
        private Button btnNext, btnCancel;
        private ContentView bgLayer;

        public PaymentsQRWellarioPage(string strDataQR)
        {
            InitializeComponent();

            BindingContext = this;
            ShowBack = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            // Pipe-separated product data that `InitializeControls` splits into code, fee and
            // title.
            strData = strDataQR;
            strAmount = string.Empty;
            eAmount.Text = string.Empty;
            cancellationQr = new CancellationTokenSource();

            InitializeControls().Wait();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Written on every disappearance, so code reading `ACTUAL_PAGE` afterwards sees
            // "PaymentsPage" even if this page was left for another one.
            Constants.ACTUAL_PAGE = "PaymentsPage";
        }

        async Task InitializeControls()
        {
            // The input needs at least three '|'-separated fields: product code, fee and page
            // title, e.g. "P01|10|Pago" gives code "P01", fee "10" and title "Pago".
            string[] strParams = strData.Split(new char[] { Convert.ToChar("|") });

            eProductCode.Text = strParams[0].ToString();
            eProductFee.Text = strParams[1].ToString();
            lblPaymentsQR.Text = strParams[2].ToString();
            btnNext.Text = Dictionary.LABEL_BUTTON_NEXT_VALUE;

            // Every child of `gdOptions` is cast to StackLayout, so the keypad grid may hold only
            // StackLayouts.
            foreach (StackLayout sl in gdOptions.Children)
            {
                sl.SetDynamicResource(StackLayout.BackgroundColorProperty, "MainBackgroundColor");
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            StackLayout slKey = (StackLayout)sender;
            // Highlights the tapped key; `ValidateAmount` resets all keys to the normal background
            // once the amount is updated.
            slKey.SetDynamicResource(StackLayout.BackgroundColorProperty, "ButtonRegresarBackgroundColor");

            // The tap parameter is the key's digit, or an empty string for the delete key.
            ValidateAmount(((TappedEventArgs)e).Parameter.ToString());
        }

        /// <summary>
        /// Runs synchronously from the property setters, so it executes once per timer tick while a
        /// QR is shown.
        /// </summary>
        async void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(Seconds)))
            {
                lblSeconds.Text = string.Format(Dictionary.LABEL_PAYMENTS_QR_TIME_VALUE, Seconds);

                // Text in `Constants.NotificationResponse` is treated as the payment notification;
                // while it stays empty, only the timeout check runs.
                if (string.IsNullOrEmpty(Constants.NotificationResponse))
                {
                    // Reached on the tick that publishes "0", about 900 ticks after the QR
                    // appears; the sale is then updated as not paid, the user is told, and the
                    // page is reset.
                    if (timeQr == 0)
                    {
                        await apiService.UpdatePaymentTransaction(UserConf.newSaleQrWellario.Reference, 0, "205", UserConf.newSaleQrWellario.Register_Folio, UserConf.newSaleQrWellario.Register_Date);
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_SEND_REVERSE_VALUE, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                        timeQr = timeDefault;
                        // Cancelling the swapped-out source makes the timer's next tick return
                        // false and stop.
                        Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();
                        CleanControls();
                    }
                }
                else
                {
                    timeQr = timeDefault;
                    // Stops the countdown before the popups so no further ticks run while the
                    // result is shown.
                    Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();

                    //CAPTURAR LA NOTIFICACIÓN
                    PaymentQrWellarioNotification jsonNotificationResponse = JsonConvert.DeserializeObject<PaymentQrWellarioNotification>(Constants.NotificationResponse);

                    // An empty `mensajeError` counts as success, and the ticket popup shows the
                    // supplier and register folios; otherwise the error text itself is shown.
                    if (string.IsNullOrEmpty(jsonNotificationResponse.mensajeError))
                    {
                        await dialogService.ShowTicketPopup(Dictionary.LABEL_FOLIO_VALUE + ": " + jsonNotificationResponse.supplier_folio.ToString(), jsonNotificationResponse.register_folio.ToString(), "SERVICES");
                    }
                    else
                    {
                        await dialogService.ShowAlertPopup(jsonNotificationResponse.mensajeError, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                    }

                    // Runs in both branches, and clearing `NotificationResponse` there keeps the
                    // same notification from being handled twice.
                    CleanControls();
                }
            }
            else if (e.PropertyName.Equals(nameof(ShowBack)))
            {
                NavigationPage.SetHasBackButton(this, ShowBack);
                NavigationPage.SetHasNavigationBar(this, ShowBack);
            }
        }

        void CleanControls()
        {
            // Zero is formatted the same way `ValidateAmount` formats amounts, so the reset total
            // reads like an empty entry, e.g. "$0.00" under a dollar culture.
            decimal dbAmount = 0;

            slCaptureAmount.IsVisible = true;
            slVenta.IsVisible = false;
            btnNext.IsVisible = true;
            btnCancel.IsVisible = false;
            strAmount = string.Empty;
            lblTotal.Text = dbAmount.ToString("c");
            eAmount.Text = dbAmount.ToString();
            // Replaces the old payment link so the previous sale's QR is no longer shown.
            imgCode.BarcodeValue = "1";
            ShowBack = true;
            // Clears the sale that cancellation and timeout use for `UpdatePaymentTransaction`.
            UserConf.newSaleQrWellario = null;
            Constants.NotificationResponse = string.Empty;
        }

        /// <summary>
        /// Builds the amount from keypad input: a digit is appended when the buffer holds fewer
        /// than 9 characters, and an empty value deletes the last one. Example: "1", "2", "5", then
        /// delete gives "12" and a total of 12.
        /// </summary>
        void ValidateAmount(string strValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(strValue))
                {
                    if (strAmount.Length < 9)
                    {
                        strAmount = strAmount + strValue;
                    }
                }
                else
                    strAmount = strAmount.Substring(0, strAmount.Length - 1);

                decimal dbAmount;

                if (string.IsNullOrEmpty(strAmount))
                    dbAmount = 0;
                else
                    dbAmount = Convert.ToDecimal(strAmount);

                lblTotal.Text = dbAmount.ToString("c");
                // Written as a plain decimal because `btnNext_Clicked` converts this text back
                // into the amount to charge.
                eAmount.Text = dbAmount.ToString();

                foreach (StackLayout sl in gdOptions.Children)
                {
                    sl.SetDynamicResource(StackLayout.BackgroundColorProperty, "MainBackgroundColor");
                }
            }
            catch (Exception)
            {
            }
        }

        private async void btnNext_Clicked(object sender, EventArgs e)
        {
            // `OPEN_PAGE` blocks re-entry while a registration or dialog is running; the finally
            // block always clears it, including when location permission is not granted and
            // nothing else happens.
            if (Constants.OPEN_PAGE == false)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    if (await Permissions.CheckPermissions(Permission.Location) == PermissionStatus.Granted)
                    {
                        // After `ValidateAmount` the text is "0" rather than empty, so the zero
                        // check below normally catches an amount that was not typed.
                        if (string.IsNullOrEmpty(eAmount.Text))
                        {
                            await dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        }
                        else if (Convert.ToDecimal(eAmount.Text) <= decimal.Zero)
                        {
                            await dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        }
                        else
                        {
                            IsBusy = true;
                            // Hides back navigation while a sale is in progress; `CleanControls`
                            // or the catch block shows it again.
                            ShowBack = false;

                            double dbTotal = 0;
                            double dbAmount = 0;

                            dbAmount = Convert.ToDouble(eAmount.Text.Trim());
                            double dbFee = Convert.ToDouble(eProductFee.Text);
                            // The QR charges amount plus fee, while `lblTotal` shows only the
                            // amount.
                            dbTotal = dbAmount + dbFee;

                            lblTotal.Text = dbAmount.ToString("c");

                            DateTime date = DateTime.Now; // create a new DateTime
                            //Generate random reference
                            int random = _random.Next(10000, 99999);
                            //Generate Reference
                            string strReference = dbTotal.ToString("0") + random.ToString() + date.ToString("ddMMyyyyHHmmssfff");
                            // The same random number is reused as the folio, parsed back to long
                            // for the QR payload.
                            string strTransaction = random.ToString();
                            string strAmount = dbAmount.ToString("0.00");
                            string strProductCode = eProductCode.Text;
                            string strLong = string.Empty;
                            string strLat = string.Empty;
                            string strAddress = string.Empty;

                            //OBTENER LONGITUD Y LATITUD
                            IGeolocator locator = CrossGeolocator.Current;

                            // Uses the last known location only; with none cached, longitude,
                            // latitude and address stay empty and are sent that way.
                            Position myPosition = await locator.GetLastKnownLocationAsync();

                            if (myPosition != null)
                            {
                                strLong = myPosition.Longitude.ToString();
                                strLat = myPosition.Latitude.ToString();
                                //OBTENER DIRECCIÓN PARA ENVIARSE CON LOS DATOS DE LA CAPTURA
                                strAddress = string.Empty;
                                var possibleAddresses = await locator.GetAddressesForPositionAsync(myPosition, "YOUR_MAPS_API_KEY");
                                if (possibleAddresses != null)
                                {
                                    var address = possibleAddresses.FirstOrDefault();
                                    if (address != null)
                                    {
                                        // Joins the first reverse-geocoded address; missing parts
                                        // come out as empty text between the separators.
                                        strAddress = address.Thoroughfare + " " + address.SubThoroughfare + ", " +
                                                    address.SubLocality + ", " + address.Locality + ", " + address.AdminArea +
                                                    ", " + address.CountryName;
                                    }
                                }
                            }

                            string strResponse = await apiService.FillSalePaymentQrWellarioObject(strReference, strProductCode, dbAmount, dbFee,
                                strTransaction, strAmount, strLong, strLat, strAddress);

                            // Only the response "00" counts as a registered sale; any other
                            // response resets the page and shows the send error.
                            if (strResponse.Equals("00"))
                            {
                                //Valores a enviar para envío a VPOS
                                PaymentQrWellarioUrl paymentQrWellarioVPOS = new PaymentQrWellarioUrl();
                                paymentQrWellarioVPOS.client = UserConf.UserInfo.Client_ID;
                                paymentQrWellarioVPOS.reference = strReference;
                                // `ToString("0")` rounds the total to whole units before parsing,
                                // e.g. 160.75 becomes 161.
                                paymentQrWellarioVPOS.amount = int.Parse(dbTotal.ToString("0"));
                                paymentQrWellarioVPOS.folio = long.Parse(strTransaction);
                                paymentQrWellarioVPOS.user = UserConf.Login;
                                paymentQrWellarioVPOS.url_api_pay = UserConf.Qr_Url_Api_Coppelpay.Applicative_Value;
                                paymentQrWellarioVPOS.server = UserConf.Qr_Coppelpay_Server.Applicative_Value;
                                paymentQrWellarioVPOS.sdk = UserConf.Qr_Coppelpay_Sdk.Applicative_Value;
                                paymentQrWellarioVPOS.cpl_business = UserConf.Qr_Coppelpay_Cpl_Business.Applicative_Value;
                                paymentQrWellarioVPOS.success_redirect = UserConf.Qr_Coppelpay_Success_Redirect.Applicative_Value;

                                imgCode.HorizontalOptions = LayoutOptions.FillAndExpand;
                                imgCode.VerticalOptions = LayoutOptions.FillAndExpand;
                                imgCode.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
                                imgCode.BarcodeOptions.Width = 300;
                                imgCode.BarcodeOptions.Height = 300;
                                // The QR content is the configured base URL followed by the Base64
                                // of the JSON payload, so the scanning side must decode Base64 and
                                // then JSON.
                                imgCode.BarcodeValue = UserConf.Qr_Url_Coppelpay.Applicative_Value + Base64Encode(JsonConvert.SerializeObject(paymentQrWellarioVPOS));

                                // Shows the starting value at once; the first tick one second
                                // later shows it again before decrementing.
                                Seconds = timeQr.ToString();

                                // Captures the current source so that a later swap in
                                // `cancellationQr` cancels this timer and no other.
                                var token = cancellationQr;
                                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                                {
                                    if (token.IsCancellationRequested)
                                        return false;
                                    else
                                    {
                                        // The value is published before the decrement, so the
                                        // handler sees `timeQr` as it was shown, and the tick that
                                        // shows "0" is the one that detects timeout.
                                        Seconds = timeQr.ToString();
                                        timeQr--;
                                    }

                                    return true;
                                });

                                slCaptureAmount.IsVisible = false;
                                slVenta.IsVisible = true;
                                btnNext.IsVisible = false;
                                btnCancel.IsVisible = true;
                            }
                            else
                            {
                                CleanControls();
                                await dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    // After a failure the page stays on amount capture and only back navigation is
                    // restored; the amount typed is kept.
                    ShowBack = true;
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Marks the shown sale as not paid, using the data kept in
            // `UserConf.newSaleQrWellario`; the cancel button is only made visible after a
            // successful registration.
            await apiService.UpdatePaymentTransaction(UserConf.newSaleQrWellario.Reference, 0, "205", UserConf.newSaleQrWellario.Register_Folio, UserConf.newSaleQrWellario.Register_Date);
            timeQr = timeDefault;
            // Stops the countdown and resets it, following the same steps as the timeout path.
            Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();

            CleanControls();
        }

        protected override bool OnBackButtonPressed()
        {
            if (ShowBack)
            {
                // Holds `OPEN_PAGE` while the question is open, so `btnNext_Clicked` does nothing
                // until it is answered.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool answer = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);
                    if (answer)
                    {
                        await navigationService.Navigate("", null);
                    }
                    Constants.OPEN_PAGE = false;
                });
            }

            // Returning true consumes the hardware back press in every case; leaving the page
            // happens only through a "yes" answer while `ShowBack` is true.
            return true;
        }

        /// <summary>
        /// Encodes the text as UTF-8 bytes and then as standard Base64, padding included.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
    }
}
