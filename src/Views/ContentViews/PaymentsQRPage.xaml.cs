/*
 * Runs a keypad-driven QR sale screen: digit taps build a cents string that is shown as a currency
 * total. The Next button validates the amount, can add a cash withdrawal, registers the sale with
 * the server and then shows the QR code. A one-second timer counts down through the Seconds
 * property, whose setter calls the PropertyChanged method below directly. That method checks
 * Constants.NotificationResponse on each tick: it shows the bank's result when one has arrived, or
 * sends a reversal when the count reaches zero. Cancel also reverses. Both paths cancel the
 * timer's token source and call CleanControls to return to amount entry.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;
using ZXing;
using Plugin.Geolocator;
using System.ComponentModel;
using Plugin.Permissions.Abstractions;
using Plugin.Geolocator.Abstractions;
using XamarinTordaRioApp.Views;
using XamarinTordaRioApp.Views.ContentViews;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsQRPage : ContentPage, INotifyPropertyChanged
    {
        #region Controls
        private ApiService apiService;
        private NavigationService navigationService;
        private DialogService dialogService;
        /// <summary>
        /// Token source that the running countdown timer captures; it is swapped for a fresh one
        /// and the old one cancelled whenever a sale ends, so each sale's timer stops
        /// independently.
        /// </summary>
        private CancellationTokenSource cancellationQr;
        /// <summary>
        /// Raw keypad digits with the last two read as cents, for example "125" is 1.25; capped at
        /// nine digits by ValidateAmount.
        /// </summary>
        private string strAmount;
        /// <summary>
        /// Pipe-separated page data whose first three fields are product code, product fee and page
        /// title, as split in InitializeControls.
        /// </summary>
        private string strData;
        private string _Seconds;
        public string Seconds
        {
            get { return _Seconds; }
            // Calls this class's private PropertyChanged method of the same name, so every
            // countdown tick runs the timeout and notification checks synchronously up to their
            // first await.
            set { _Seconds = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(Seconds))); }
        }
        /// <summary>
        /// Countdown length in seconds; timeQr is reset to it after each sale ends.
        /// </summary>
        private int timeDefault = 90;
        /// <summary>
        /// Remaining seconds for the current QR; decremented by the timer and tested for zero in
        /// PropertyChanged.
        /// </summary>
        private int timeQr = 90;
        private Random _random = new Random();
        private bool _ShowBack;
        public bool ShowBack
        {
            get { return _ShowBack; }
            // Drives the back button and navigation bar visibility through PropertyChanged; false
            // while a sale is being registered or displayed.
            set { _ShowBack = value; PropertyChanged(this, new PropertyChangedEventArgs(nameof(ShowBack))); }
        }
        private Label lblPaymentsQR, lblTotal, lblSeconds;
        private Entry eAmount, eProductCode, eProductFee;
        private Grid gdOptions;
        private StackLayout slCaptureAmount, slCodeQR, slVenta, frameLayer;
        private ZXingBarcodeImageView imgCode;
        private Button btnNext, btnCancel;
        private ContentView bgLayer;
        #endregion

        public PaymentsQRPage(string strDataQR)
        {
            InitializeComponent();
            BindingContext = this;
            ShowBack = true;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

            strData = strDataQR;
            strAmount = String.Empty;
            eAmount.Text = String.Empty;
            cancellationQr = new CancellationTokenSource();
            // InitializeControls contains no await, so its task is already complete and Wait
            // returns at once; an exception there surfaces here as an AggregateException.
            InitializeControls().Wait();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Records a page name in shared Constants whenever this page leaves the screen.
            Constants.ACTUAL_PAGE = "PaymentsPage";
        }

        async Task InitializeControls()
        {
            // Fewer than three pipe-separated fields makes the indexing below throw, which fails
            // construction.
            string[] strDataControls = strData.Split('|');
            eProductCode.Text = strDataControls[0].ToString();
            eProductFee.Text = strDataControls[1].ToString();
            lblPaymentsQR.Text = strDataControls[2].ToString();

            btnNext.Text = Dictionary.LABEL_BUTTON_NEXT_VALUE;
            // Every child of the keypad grid is cast to StackLayout, so the grid must contain only
            // StackLayouts.
            foreach (StackLayout itemGrid in gdOptions.Children)
            {
                itemGrid.SetDynamicResource(BackgroundColorProperty, "MainBackgroundColor");
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            ((StackLayout)sender).SetDynamicResource(BackgroundColorProperty, "ButtonRegresarBackgroundColor");
            // The tap parameter is the key's digit, or an empty string for the delete key, which
            // ValidateAmount treats as a backspace.
            ValidateAmount(((TappedEventArgs)e).Parameter.ToString());
        }

        private async void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Seconds"))
            {
                // Runs on every tick, including the first one set just before the timer starts.
                lblSeconds.Text = String.Format(Dictionary.LABEL_PAYMENTS_QR_TIME_VALUE, Seconds);
                // An empty notification means the bank has not answered yet, so only the timeout
                // is checked.
                if (string.IsNullOrEmpty(Constants.NotificationResponse))
                {
                    // Sequence with timeDefault 90: before the timer starts Seconds shows 90, and
                    // each tick shows timeQr and then decrements it. The tick showing "0"
                    // therefore lands here once. The counter then goes negative until the cancel
                    // below stops the timer, so this branch does not repeat.
                    if (timeQr == 0)
                    {
                        PaymentQrReverseZentatorRequest newreverseRequest = new PaymentQrReverseZentatorRequest();
                        ReverseTransaction reverseTransaction = new ReverseTransaction();
                        ReverseOperator reverseOperator = new ReverseOperator();
                        // Operator id and store number both come from the stored sale's store
                        // value, as in btnCancel_Clicked.
                        reverseOperator.id = UserConf.newSaleQrZentator.strTienda;
                        reverseTransaction.operador = reverseOperator;
                        reverseTransaction.numeroTienda = UserConf.newSaleQrZentator.strTienda;
                        reverseTransaction.terminal = UserConf.newSaleQrZentator.strTerminal;
                        reverseTransaction.numeroTransaccion = UserConf.newSaleQrZentator.strTransaction;
                        newreverseRequest.transaccion = reverseTransaction;
                        newreverseRequest.codigoBarras = UserConf.newSaleQrZentator.strReferenceEncrypt;
                        newreverseRequest.monto = Convert.ToDecimal(UserConf.newSaleQrZentator.strTotal);

                        // Registered under the encrypted reference before sending, so the pending
                        // reversal is kept in shared state whatever the send does.
                        Constants.paymentQrReverseZentatorPendings.Add(newreverseRequest.codigoBarras, newreverseRequest);
                        // Shows a popup before sending, so the reset below waits until the popup
                        // completes.
                        await sendRevere(newreverseRequest);

                        timeQr = timeDefault;
                        // Installs a new source for the next sale and cancels the old one, which
                        // the running timer checks on its next tick and then stops.
                        Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();
                        this.CleanControls();
                    }
                }
                else
                {
                    // A notification arrived, so the countdown is stopped at once, before the
                    // result popup is awaited.
                    timeQr = timeDefault;
                    Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();
                    PaymentQrNotification notificationPaymentQr = JsonConvert.DeserializeObject<PaymentQrNotification>(Constants.NotificationResponse);
                    // A bank operation number marks success and shows the ticket; without one the
                    // failure description is shown as an error.
                    if (notificationPaymentQr.numeroOperacionBanco != null)
                    {
                        await this.dialogService.ShowTicketPopup(Dictionary.LABEL_FOLIO_VALUE + ": " + notificationPaymentQr.numeroOperacionBanco, notificationPaymentQr.numeroTransaccion, "SERVICES");
                    }
                    else
                    {
                        await this.dialogService.ShowAlertPopup(notificationPaymentQr.descripcionFallo, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                    }
                    // CleanControls also clears NotificationResponse, so the next sale waits for a
                    // fresh notification.
                    this.CleanControls();
                }
            }
            else if (e.PropertyName.Equals("ShowBack"))
            {
                NavigationPage.SetHasBackButton(this, ShowBack);
                NavigationPage.SetHasNavigationBar(this, ShowBack);
            }
        }

        /// <summary>
        /// Returns the screen to amount entry: it zeroes the totals, clears the stored sale in
        /// UserConf and shows the back button again.
        /// </summary>
        private void CleanControls()
        {
            decimal dbTotal = 0;
            slCaptureAmount.IsVisible = true;
            slVenta.IsVisible = false;
            btnNext.IsVisible = true;
            btnCancel.IsVisible = false;
            strAmount = string.Empty;
            lblTotal.Text = dbTotal.ToString("c");
            eAmount.Text = dbTotal.ToString();
            imgCode.BarcodeValue = "1";
            // btnCancel_Clicked reads this stored sale, so it is only valid while the cancel
            // button is visible.
            UserConf.newSaleQrZentator = null;
            ShowBack = true;
            Constants.NotificationResponse = string.Empty;
        }

        private void ValidateAmount(string strValue)
        {
            try
            {
                string strAmountDecimal = string.Empty;
                if (!string.IsNullOrEmpty(strValue))
                {
                    // Nine digits at most, so the largest amount is 9999999.99; further digits are
                    // ignored.
                    if (strAmount.Length < 9)
                    {
                        strAmount += strValue;
                    }
                }
                else
                {
                    // Backspace. On an already empty entry Substring throws, and the catch leaves
                    // the display unchanged.
                    strAmount = strAmount.Substring(0, strAmount.Length - 1);
                }

                if(!String.IsNullOrEmpty(strAmount) && strAmount.Length > 1)
                {
                    // Inserts the decimal point before the last two digits: "125" becomes "1.25"
                    // and "10" becomes ".10".
                    strAmountDecimal = strAmount.Substring(0, strAmount.Length-2)+"."+strAmount.Substring(strAmount.Length-2,2);
                }
                else
                {
                    // Zero or one digit becomes ".0" followed by that digit: "5" becomes ".05" and
                    // empty becomes ".0", both parsed below.
                    strAmountDecimal = ".0" + strAmount;
                }
                decimal dbTotal = !String.IsNullOrEmpty(strAmountDecimal)?Convert.ToDecimal(strAmountDecimal, System.Globalization.CultureInfo.InvariantCulture):0;
                
                lblTotal.Text = dbTotal.ToString("c");
                eAmount.Text = dbTotal.ToString();

                // Resets every key to the normal background after each keypress.
                foreach (StackLayout itemGrid in gdOptions.Children)
                {
                    itemGrid.SetDynamicResource(BackgroundColorProperty, "MainBackgroundColor");
                }
            }
            catch (Exception ex)
            {
                return;
            }
        }

        private async void btnNext_Clicked(object sender, EventArgs e)
        {
            // Shared flag that blocks re-entry while a sale is being set up or the back dialog is
            // open; the finally block clears it, including after the early returns.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    // Without granted location permission the button does nothing and shows no
                    // message.
                    if ((await Permissions.CheckPermissions(Permission.Location)) == PermissionStatus.Granted)
                    {
                        if (string.IsNullOrEmpty(eAmount.Text))
                        {
                            await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            return;
                        }
                        if (Convert.ToDecimal(eAmount.Text) <= 0)
                        {
                            await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            return;
                        }
                        IsBusy = true;
                        ShowBack = false;

                        bool swContinue = true;

                        double dbTotal = 0;
                        double dbAmount = 0;
                        double dbRetiro = 0;
                        // Optional withdrawal: declining keeps dbRetiro at 0, an empty prompt
                        // result abandons the sale, and a value below 1 shows an error and also
                        // abandons it.
                        if (await this.dialogService.ShowQuestionPopup(Dictionary.LABEL_PAYMENTS_QR_QUESTION_RETIRO_VALUE,
                            Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                        {
                            string strRetiroPopup = await this.dialogService.ShowPromptPopup(Dictionary.LABEL_PROMPT_AMOUNT_TITLE_VALUE, Dictionary.LABEL_PAYMENTS_QR_RETIRO_TITLE_VALUE, "PaymentsQRPage");
                            if (!string.IsNullOrEmpty(strRetiroPopup))
                            {
                                // Parsed with the app's configured culture, unlike the amount
                                // field below.
                                dbRetiro = Convert.ToDouble(strRetiroPopup,Constants.cultureInfo);
                                if(dbRetiro < 1)
                                {
                                    swContinue = false;
                                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_AMOUNT_ZERO_RETIRO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                                    dbRetiro = 0;
                                }
                            }
                            else
                            {
                                swContinue = false;
                            }
                        }

                        if (swContinue)
                        {
                            
                            dbAmount = Convert.ToDouble(eAmount.Text.Trim());
                            // Example: an amount of 12.50 plus a withdrawal of 100 gives a total
                            // of 112.50 and strTotal "112.50".
                            dbTotal = dbAmount + dbRetiro;
                            lblTotal.Text = dbTotal.ToString("c");
                            DateTime now = DateTime.Now;
                            // Next's upper bound is exclusive, so this yields 10000 to 99998,
                            // always five digits; the same number serves as the transaction
                            // number.
                            int intRandom = _random.Next(10000, 99999);
                            // Reference is the five random digits, the configured register value,
                            // the date as ddMMyyyy and the time as HHmmss.
                            string strReference = intRandom.ToString() + UserConf.Qr_Caja_Miratix.Applicative_Value + now.ToString("ddMMyyyy") + now.ToString("HHmmss");
                            string strTotal = dbTotal.ToString("0.00");
                            string strAgente = UserConf.Qr_Agente_Miratix.Applicative_Value;
                            string strSubsidiaria = UserConf.Qr_Subsidiaria_Miratix.Applicative_Value;
                            string strTienda = UserConf.UserInfo.Client_ID.ToString();
                            string strCajero = "1";
                            string strTerminal = UserConf.Qr_Terminal_Miratix.Applicative_Value;
                            string strTransaction = intRandom.ToString();
                            // Integrity hash over reference, total, subsidiary and transaction, in
                            // that order; the same value is sent to the server and embedded in the
                            // QR code.
                            string strHash = EncryptSHA512(strReference + strTotal + strSubsidiaria + strTransaction);
                            // This local shadows the strAmount keypad field, so the field keeps
                            // the raw digits.
                            string strAmount = dbAmount.ToString("0.00");
                            string strRetiro = dbRetiro.ToString("0.00");
                            string strReferenceEncrypt = await this.apiService.EncryptSHA256(strReference, strTransaction);
                            string strProductCode = eProductCode.Text;
                            double dbFee = Convert.ToDouble(eProductFee.Text);
                            // An empty encrypted reference stops the sale with the send-error
                            // alert.
                            if (!String.IsNullOrEmpty(strReferenceEncrypt))
                            {
                                string strLong = string.Empty;
                                string strLat = string.Empty;
                                string strAddress = string.Empty;
                                var locator = CrossGeolocator.Current;
                                // Uses only the cached last position; when none exists, longitude,
                                // latitude and address are all sent as empty strings.
                                var position = await locator.GetLastKnownLocationAsync();
                                if (position != null)
                                {
                                    strLong = position.Longitude.ToString();
                                    strLat = position.Latitude.ToString();
                                    strAddress = string.Empty;
                                    var addresses = await locator.GetAddressesForPositionAsync(position, "YOUR_MAPS_API_KEY");
                                    if (addresses != null)
                                    {
                                        Address a = addresses.FirstOrDefault();
                                        if (a != null)
                                        {
                                            // Joins the first geocoded address's parts with
                                            // commas; missing parts leave empty gaps.
                                            strAddress = a.Thoroughfare + " " + a.SubThoroughfare + ", " + a.SubLocality + ", " + a.Locality + ", " + a.AdminArea + ", " + a.CountryName;
                                        }
                                    }
                                }
                                string strResponse = await this.apiService.FillSalePaymentQrObject(strReference,
                                    strProductCode, dbTotal, dbFee, strAgente, strSubsidiaria, strTienda,
                                    strCajero, strTerminal, strTransaction, strHash, strAmount, strRetiro, strReferenceEncrypt, strLong, strLat, strAddress);
                                // Only the response "00" counts as a registered sale; any other
                                // value resets the screen and shows an error.
                                if (strResponse.Equals("00"))
                                {
                                    imgCode.HorizontalOptions = LayoutOptions.FillAndExpand;
                                    imgCode.VerticalOptions = LayoutOptions.FillAndExpand;
                                    imgCode.BarcodeFormat = BarcodeFormat.QR_CODE;
                                    imgCode.BarcodeOptions.Width = 300;
                                    imgCode.BarcodeOptions.Height = 300;
                                    // QR payload of eleven pipe-separated fields in this order:
                                    // encrypted reference, total, agent, subsidiary, store,
                                    // cashier, terminal, transaction, hash, amount and withdrawal.
                                    imgCode.BarcodeValue = strReferenceEncrypt + "|" + strTotal + "|" +
                                        strAgente + "|" + strSubsidiaria + "|" + strTienda + "|" + strCajero + "|" + strTerminal + "|" +
                                        strTransaction + "|" + strHash + "|" + strAmount + "|" + strRetiro;
                                    Seconds = timeQr.ToString();
                                    // Captures the current source so that replacing cancellationQr
                                    // later still stops this particular timer.
                                    CancellationTokenSource cts = cancellationQr;
                                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                                    {
                                        if (cts.IsCancellationRequested)
                                        {
                                            // Returning false removes the timer.
                                            return false;
                                        }
                                        Seconds = timeQr.ToString();
                                        timeQr--;
                                        return true;
                                    });
                                    // Switches to the sale view with Cancel available; ShowBack
                                    // stays false until the sale ends.
                                    slCaptureAmount.IsVisible = false;
                                    slVenta.IsVisible = true;
                                    btnNext.IsVisible = false;
                                    btnCancel.IsVisible = true;
                                }
                                else
                                {
                                    CleanControls();
                                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                                }
                            }
                            else
                            {
                                CleanControls();
                                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    // After an exception the back button is restored, but the controls are not
                    // reset.
                    ShowBack = true;
                    return;
                }
                finally
                {
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        async Task sendRevere(PaymentQrReverseZentatorRequest request)
        {
            try
            {
                // The popup is awaited first, so the reverse request is made only after it
                // completes.
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_PAYMENTS_QR_SEND_REVERSE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                // Any exception from the popup or from starting the reverse call is caught, so the
                // timeout cleanup in PropertyChanged still runs.
                this.apiService.SendReversePaymentQrZentator(request);
            }
            catch (Exception ex)
            {

            }
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            PaymentQrReverseZentatorRequest newreverseRequest = new PaymentQrReverseZentatorRequest();
            ReverseTransaction reverseTransaction = new ReverseTransaction();
            ReverseOperator reverseOperator = new ReverseOperator();
            // Builds the same reverse request as the timeout path, but sends it without a popup.
            reverseOperator.id = UserConf.newSaleQrZentator.strTienda;
            reverseTransaction.operador = reverseOperator;
            reverseTransaction.numeroTienda = UserConf.newSaleQrZentator.strTienda;
            reverseTransaction.terminal = UserConf.newSaleQrZentator.strTerminal;
            reverseTransaction.numeroTransaccion = UserConf.newSaleQrZentator.strTransaction;
            newreverseRequest.transaccion = reverseTransaction;
            newreverseRequest.codigoBarras = UserConf.newSaleQrZentator.strReferenceEncrypt;
            newreverseRequest.monto = Convert.ToDecimal(UserConf.newSaleQrZentator.strTotal);

            Constants.paymentQrReverseZentatorPendings.Add(newreverseRequest.codigoBarras, newreverseRequest);
            // The reset below does not wait for this call to finish.
            apiService.SendReversePaymentQrZentator(newreverseRequest);
            timeQr = timeDefault;
            // Stops this sale's countdown so its timer cannot reach the timeout branch and send a
            // second reversal.
            Interlocked.Exchange(ref cancellationQr, new CancellationTokenSource()).Cancel();
            this.CleanControls();
        }

        private string EncryptSHA512(string text)
        {
            try
            {
                using (SHA512 sha512 = SHA512.Create())
                {
                    var ComputedHash = sha512.ComputeHash(Encoding.UTF8.GetBytes(text));
                    // The 64-byte SHA-512 digest as Base64, which is 88 characters; null if
                    // hashing throws.
                    return Convert.ToBase64String(ComputedHash);
                }
            }
            catch (Exception e) { }
            return null;
        }

        protected override bool OnBackButtonPressed()
        {
            // While a sale is in progress the back press is swallowed with no dialog.
            if (ShowBack)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Blocks the Next button while the confirmation dialog is open.
                    Constants.OPEN_PAGE = true;
                    if (await this.dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                    Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        // Navigates only when the user confirms.
                        await navigationService.Navigate("", null);
                    }
                    Constants.OPEN_PAGE = false;
                });
            }
            // Always returns true, so the system back action never pops this page by itself; any
            // leaving goes through navigationService above.
            return true;
        }
    }
}
