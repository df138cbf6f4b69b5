/*
 * Collects a deposit's date, time, amount, folio and receipt image, checks that each is present,
 * then mails the details with the image attached through SMTP_MailMessage.sendMessage to an
 * address chosen from configuration by the user's BE_Owner_ID. The date and time pickers are
 * hidden; their handlers write formatted text into the hidden fDateSelect and fTimeSelect entries,
 * and the send handler reads those. Tapping the receipt row swaps the form for a capture/select
 * panel, whose handlers load the image into PhotoImage, show the preview and restore the form. The
 * static Constants.OPEN_PAGE flag is set while a handler works and cleared afterwards, so a second
 * tap arriving meanwhile is ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterDeposit : ContentPage
    {
        #region Services
        private ApiService apiService;
        private DialogService dialogService;
        private NavigationService navigationService;
        #endregion

        /// <summary>
        /// Base64 text of the most recently captured or picked image file; set back to empty
        /// whenever loading an image fails.
        /// </summary>
        private String strImageString;
        /// <summary>
        /// Cycles between 1 and 2 so photoImage_PropertyChanged can turn the busy overlay on for
        /// one IsLoading notification and off for the next.
        /// </summary>
        private int isLoading = 1;

        public RegisterDeposit()
        {
            InitializeComponent();

            // The bgLayer and frameLayer overlays bind IsVisible to IsBusy, so binding to the page
            // itself lets setting this.IsBusy show and hide the progress overlay.
            this.BindingContext = this;

            this.apiService = new ApiService();
            this.dialogService = new DialogService();
            this.navigationService = new NavigationService();

            // InitializeControls contains no await, so its body runs to completion inside this
            // call and Wait returns an already finished task.
            this.InitializeControls().Wait();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async Task InitializeControls()
        {
            this.lblRegister.Text = Dictionary.LABEL_REGISTER_VALUE;
            this.lblDepositData.Text = Dictionary.LABEL_DEPOSIT_DATA_VALUE;
            this.lblDate.Text = Dictionary.LABEL_DATE_VALUE + ":";
            this.etyDate.Placeholder = Dictionary.LABEL_DEPOSIT_DATE_VALUE;
            this.lblTime.Text = Dictionary.LABEL_TIME_VALUE + ":";
            this.etyTime.Placeholder = Dictionary.LABEL_DEPOSIT_TIME_VALUE;
            this.lblAmount.Text = Dictionary.LABEL_AMOUNT_VALUE + ":";
            this.etyAmount.Placeholder = Dictionary.LABEL_ENTER_AMOUNT_VALUE;
            this.lblFolio.Text = Dictionary.LABEL_FOLIO_VALUE + ":";
            this.etyFolio.Placeholder = Dictionary.LABEL_ENTER_FOLIO_VALUE;
            this.lblCom.Text = Dictionary.LABEL_PROOF_VALUE + ":";
            this.etyCaptureImage.Placeholder = Dictionary.LABEL_CAPTURE_PROOF_VALUE;
            this.btnApply.Text = Dictionary.LABEL_BUTTON_SEND_VALUE;
            this.btnCapture.Text = Dictionary.LABEL_BUTTON_CAPTURE_DEPOSIT_VALUE;
            this.btnSelect.Text = Dictionary.LABEL_BUTTON_SELECT_DEPOSIT_VALUE;

            // Month names come from the device's current culture and are cut to at most three
            // uppercase letters; for an English culture, March becomes "MAR".
            String monthName = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Month).Take(3)).ToUpper();
            // Pads single-digit days, so day 5 becomes "05" and the text reads "05/MAR/" followed
            // by the four-digit year.
            String strDay = (DateTime.Now.Day >= 10) ? String.Format("{0}", DateTime.Now.Day) : String.Format("0{0}", DateTime.Now.Day);
            this.etyDate.Text = this.fDateSelect.Text = String.Format("{0}/{1}/{2}", strDay, monthName, DateTime.Now.Year);
            // Twelve-hour format in Constants.cultureInfo; a time of 14:05 becomes "02:05"
            // followed by that culture's afternoon designator.
            this.etyTime.Text = this.fTimeSelect.Text = DateTime.Now.ToString("hh:mm tt", Constants.cultureInfo);
            // Keeps the hidden TimePicker in step with the default text, so the dialog opens at
            // the current time; the change also reaches time_PropertyChanged, which writes the
            // same text again.
            this.time.Time = DateTime.Now.TimeOfDay;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Runs whenever the page leaves the screen, so this value replaces the
            // "RegisterDeposit" value set just before navigating on a successful send.
            Constants.ACTUAL_PAGE = "MainPage";
        }

        /// <summary>
        /// Checks run in a fixed order (date, time, amount, folio, image), and only the first
        /// missing value is reported before the handler ends. The finally block clears the busy
        /// overlay and OPEN_PAGE on every path, validation alerts included.
        /// </summary>
        private async void btnApply_Clicked(System.Object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    if (String.IsNullOrEmpty(this.fDateSelect.Text))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_DATE_EMPTY_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else if (String.IsNullOrEmpty(this.fTimeSelect.Text))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_TIME_EMPTY_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else if (String.IsNullOrEmpty(this.etyAmount.Text))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_EMPTY_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else if (String.IsNullOrEmpty(this.etyFolio.Text))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_FOLIO_EMPTY_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else if (this.PhotoImage.Source == null)
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PROOF_EMPTY_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else
                    {
                        // Parsed with Constants.cultureInfo; text that is not a number throws
                        // FormatException, which the catch below reports as a send error.
                        decimal amount = Convert.ToDecimal(this.etyAmount.Text, Constants.cultureInfo);

                        // Text such as "0" or "0.00" parses to zero and gets its own alert instead
                        // of being sent.
                        if (amount.Equals(decimal.Zero))
                        {
                            await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_AMOUNT_ZERO_VALUE,
                                                                    Dictionary.LABEL_ERROR_VALUE,
                                                                    "Error");
                        }
                        else
                        {
                            this.IsBusy = true;

                            String strClientName = UserConf.NewClientInfo.Client_Info.Client_Alias.ToString();
                            String strClient_Bank_Reference = UserConf.NewClientInfo.Client_Info.Client_Bank_Reference.ToString();

                            // PhotoImage.Source is only set through ImageSource.FromStream, which
                            // yields a StreamImageSource, so the cast holds once the null check
                            // above has passed.
                            Stream smImage = await ((StreamImageSource)this.PhotoImage.Source).GetStreamFromImageSourceAsync();

                            String strFrom = UserConf.Smpt_User.Applicative_Value;
                            String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                            String strTo = String.Empty;
                            // The per-owner setting is a list of "id:address" pairs separated by
                            // '|'. With "3:a|7:b" and BE_Owner_ID 7, "3" does not match, "7" does,
                            // and strTo becomes "b"; the first matching pair wins.
                            if (UserConf.Smpt_Deposit_By_BeOwnerID.Applicative_Value.Contains('|'))
                            {
                                foreach (String strItem in UserConf.Smpt_Deposit_By_BeOwnerID.Applicative_Value.Split('|'))
                                {
                                    // Items without ':' are skipped; an id part that is not an
                                    // integer makes Convert.ToInt32 throw, which ends in the catch
                                    // below.
                                    if (strItem.Contains(':'))
                                    {
                                        String[] strBeOwner = strItem.Split(':');
                                        if (UserConf.UserInfo.BE_Owner_ID.Equals(Convert.ToInt32(strBeOwner[0])))
                                        {
                                            strTo = strBeOwner[1].ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (UserConf.Smpt_Deposit_By_BeOwnerID.Applicative_Value.Contains(':'))
                            {
                                String[] strBeOwner = UserConf.Smpt_Deposit_By_BeOwnerID.Applicative_Value.Split(':');
                                if (UserConf.UserInfo.BE_Owner_ID.Equals(Convert.ToInt32(strBeOwner[0])))
                                {
                                    strTo = strBeOwner[1];
                                }
                            }
                            else
                            {
                                strTo = UserConf.Smpt_Deposit.Applicative_Value;
                            }
                            // Covers every case where no pair matched, so the mail always has the
                            // general deposit address as its fallback.
                            if (String.IsNullOrEmpty(strTo))
                            {
                                strTo = UserConf.Smpt_Deposit.Applicative_Value;
                            }

                            String strSubject = Dictionary.LABEL_REGISTER_EMAIL_TITLE_VALUE;
                            // Each line is "label: value"; the company name is fetched from
                            // ApiService while the body is being built. The amount is sent exactly
                            // as the entry shows it, prefixed with "$".
                            String strMensaje = Dictionary.LABEL_REGISTER_EMAIL_TITLE_VALUE.ToUpper() + "\n\n" +
                                                Dictionary.LABEL_COMPANY_VALUE + ": " + await this.apiService.GetCompanyName() + "\n" +
                                                Dictionary.LABEL_USER_VALUE + ": " + UserConf.Login + "\n" +
                                                Dictionary.LABEL_CLIENT_VALUE + ": " + strClientName + "\n" +
                                                Dictionary.LABEL_BANK_REFERENCE_VALUE + ": " + strClient_Bank_Reference + "\n" +
                                                Dictionary.LABEL_DEPOSIT_DATE_EMAIL_VALUE + ": " + this.fDateSelect.Text + "\n" +
                                                Dictionary.LABEL_DEPOSIT_TIME_EMAIL_VALUE + ": " + this.fTimeSelect.Text + "\n" +
                                                Dictionary.LABEL_AMOUNT_VALUE + ": $" + this.etyAmount.Text + "\n" +
                                                Dictionary.LABEL_FOLIO_VALUE + ": " + this.etyFolio.Text + "\n\n";

                            // Task.Run unwraps the Task returned by sendMessage, so this await
                            // lasts until sending completes while the work itself runs off the UI
                            // thread.
                            await Task.Run(() => SMTP_MailMessage.sendMessage(strFrom, strPassword, strTo, strSubject, strMensaje, smImage, "image"));

                            // Success is read from the shared Constants.IsMailSent value after the
                            // call, not from anything the call returns.
                            if (!Convert.ToBoolean(Constants.IsMailSent))
                            {
                                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_SEND_VALUE,
                                                                        Dictionary.LABEL_ERROR_VALUE,
                                                                        "Error");
                            }
                            else
                            {
                                // Set before the success popup and the navigation to MainPage.
                                Constants.ACTUAL_PAGE = "RegisterDeposit";

                                await this.dialogService.ShowAlertPopup(Dictionary.DEPOSIT_POPUP_SUCCESS_VALUE,
                                                                        Dictionary.LABEL_SUCCESS_EMAIL_VALUE,
                                                                        "Ok");

                                await this.navigationService.Navigate("MainPage", null);

                                // Only once the mail went out: folio, amount and image are cleared
                                // and the capture row comes back, while date and time keep their
                                // values. A failed send keeps them for another try.
                                this.etyFolio.Text = this.etyAmount.Text = String.Empty;
                                this.slCaptureImage.IsVisible = true;
                                this.slImage.IsVisible = false;
                                this.PhotoImage.Source = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only when the configured debug flag is exactly "1" is the full exception
                    // text mailed to the fixed error address, with no attachment; the user always
                    // sees the generic send error.
                    if (UserConf.Deposit_Debug_Mode.Applicative_Value.Equals("1"))
                    {
                        String strUser = UserConf.Smpt_User.Applicative_Value;
                        String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                        String strSubject = "Error en envio de registro de deposito " + Constants.PLATFORM;
                        String strMensaje = ex.ToString();

                        await SMTP_MailMessage.sendMessage(strUser, strPassword, "deposit.errors@mail.example", strSubject, strMensaje, null, null);
                    }

                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_SEND_VALUE,
                                                            Dictionary.LABEL_ERROR_VALUE,
                                                            "Error");
                }
                finally
                {
                    this.IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Only the capability and permission checks run inside this try. The photo itself is taken
        /// in a callback posted to the main thread, and that callback returns at its first await,
        /// so this method's finally can restore the form and clear OPEN_PAGE before the camera
        /// returns.
        /// </summary>
        private async void btnCapture_Clicked(System.Object sender, EventArgs e)
        {
            try
            {
                if (!Constants.OPEN_PAGE)
                {
                    Constants.OPEN_PAGE = true;

                    await CrossMedia.Current.Initialize();

                    // Both values are nullable booleans here, so comparing with true treats null
                    // as unavailable.
                    if (!(CrossMedia.Current.IsCameraAvailable == true) || !(CrossMedia.Current.IsTakePhotoSupported == true))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_CAMERA_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else
                    {
                        var statusCamera = await Permissions.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Camera);
                        var statusPhoto = await Permissions.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage);

                        // The camera and storage permissions must both be granted. Otherwise
                        // nothing is shown and the finally block simply returns the user to the
                        // form.
                        if (statusCamera == PermissionStatus.Granted && statusPhoto == PermissionStatus.Granted)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    // "large" and "medium" choose those sizes; any other value,
                                    // different casing included, falls back to Small.
                                    var photoSize = (UserConf.Image_Deposit_Size.Applicative_Value.ToString() == "large") ? PhotoSize.Large : (UserConf.Image_Deposit_Size.Applicative_Value.ToString() == "medium") ? PhotoSize.Medium : PhotoSize.Small;

                                    // SaveToAlbum keeps a copy of the photo in the device album as
                                    // well as in the plugin's own file.
                                    var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                                    {
                                        SaveToAlbum = true,
                                        PhotoSize = photoSize
                                    });

                                    // The result is null when the user cancels the camera, and the
                                    // page then stays as it was.
                                    if (file != null)
                                    {
                                        // The file is read whole into an array sized to its
                                        // length, then Base64-encoded into strImageString.
                                        using (FileStream fs = new FileStream(file.Path, FileMode.Open, FileAccess.Read))
                                        {
                                            byte[] array = new byte[fs.Length];
                                            fs.Read(array, 0, Convert.ToInt32(fs.Length));
                                            fs.Close();

                                            this.strImageString = Convert.ToBase64String(array);
                                        }

                                        // The factory calls file.GetStream each time the image
                                        // needs a stream, so the MediaFile must stay readable
                                        // until the send handler pulls the stream from this
                                        // source.
                                        this.PhotoImage.Source = ImageSource.FromStream(() => { return file.GetStream(); });
                                        // The capture row and the preview share grid row 10, so
                                        // one is hidden as the other is shown.
                                        this.slCaptureImage.IsVisible = false;
                                        this.slImage.IsVisible = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.strImageString = String.Empty;

                                    if (UserConf.Deposit_Debug_Mode.Applicative_Value.Equals("1"))
                                    {
                                        String strUser = UserConf.Smpt_User.Applicative_Value;
                                        String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                                        String strSubject = "Error en captura de imagen para registro de deposito " + Constants.PLATFORM;
                                        String strMensaje = ex.ToString();

                                        await SMTP_MailMessage.sendMessage(strUser, strPassword, "deposit.errors@mail.example", strSubject, strMensaje, null, null);
                                    }

                                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE,
                                                                            Dictionary.LABEL_ERROR_VALUE,
                                                                            "Error");
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.strImageString = String.Empty;

                if (UserConf.Deposit_Debug_Mode.Applicative_Value.Equals("1"))
                {
                    String strUser = UserConf.Smpt_User.Applicative_Value;
                    String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                    String strSubject = "Error en seleccion de imagen para registro de deposito " + Constants.PLATFORM;
                    String strMensaje = ex.ToString();

                    await SMTP_MailMessage.sendMessage(strUser, strPassword, "deposit.errors@mail.example", strSubject, strMensaje, null, null);
                }

                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE,
                                                        Dictionary.LABEL_ERROR_VALUE,
                                                        "Error");
            }
            finally
            {
                // Always swaps the capture panel back to the form and releases OPEN_PAGE, even
                // when no photo was taken.
                this.svData.IsVisible = true;
                this.slCapture.IsVisible = false;
                Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Follows the same pattern as btnCapture_Clicked, but needs only pick support and the
        /// storage permission, and leaves the gallery image where it is.
        /// </summary>
        private async void btnSelect_Clicked(System.Object sender, EventArgs e)
        {
            try
            {
                if (!Constants.OPEN_PAGE)
                {
                    Constants.OPEN_PAGE = true;

                    await CrossMedia.Current.Initialize();

                    if (!(CrossMedia.Current.IsPickPhotoSupported == true))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_SELECT_PHOTO_VALUE,
                                                                Dictionary.LABEL_ERROR_VALUE,
                                                                "Error");
                    }
                    else if (await Permissions.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage) == PermissionStatus.Granted)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                // Same size mapping as for the camera: "large", "medium", or Small
                                // for any other value.
                                var photoSize = (UserConf.Image_Deposit_Size.Applicative_Value.ToString() == "large") ? PhotoSize.Large : (UserConf.Image_Deposit_Size.Applicative_Value.ToString() == "medium") ? PhotoSize.Medium : PhotoSize.Small;

                                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                                {
                                    PhotoSize = photoSize
                                });

                                // Null when the user leaves the gallery without choosing an image.
                                if (file != null)
                                {
                                    using (FileStream fs = new FileStream(file.Path, FileMode.Open, FileAccess.Read))
                                    {
                                        byte[] array = new byte[fs.Length];
                                        fs.Read(array, 0, Convert.ToInt32(fs.Length));
                                        fs.Close();

                                        this.strImageString = Convert.ToBase64String(array);
                                    }

                                    this.PhotoImage.Source = ImageSource.FromStream(() => { return file.GetStream(); });
                                    this.slCaptureImage.IsVisible = false;
                                    this.slImage.IsVisible = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                this.strImageString = String.Empty;

                                if (UserConf.Deposit_Debug_Mode.Applicative_Value.Equals("1"))
                                {
                                    String strUser = UserConf.Smpt_User.Applicative_Value;
                                    String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                                    String strSubject = "Error en seleccion de imagen para registro de deposito " + Constants.PLATFORM;
                                    String strMensaje = ex.ToString();

                                    await SMTP_MailMessage.sendMessage(strUser, strPassword, "deposit.errors@mail.example", strSubject, strMensaje, null, null);
                                }

                                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE,
                                                                        Dictionary.LABEL_ERROR_VALUE,
                                                                        "Error");
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                this.strImageString = String.Empty;

                if (UserConf.Deposit_Debug_Mode.Applicative_Value.Equals("1"))
                {
                    String strUser = UserConf.Smpt_User.Applicative_Value;
                    String strPassword = UserConf.Smpt_Pass.Applicative_Value;
                    String strSubject = "Error en seleccion de imagen para registro de deposito " + Constants.PLATFORM;
                    String strMensaje = ex.ToString();

                    await SMTP_MailMessage.sendMessage(strUser, strPassword, "deposit.errors@mail.example", strSubject, strMensaje, null, null);
                }

                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE,
                                                        Dictionary.LABEL_ERROR_VALUE,
                                                        "Error");
            }
            finally
            {
                // Shows the form again and clears OPEN_PAGE whether or not an image was chosen.
                this.svData.IsVisible = true;
                this.slCapture.IsVisible = false;
                Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Only swaps the form for the capture/select panel. The finally clears OPEN_PAGE at once,
        /// which is what lets btnCapture_Clicked or btnSelect_Clicked take the flag while the panel
        /// is shown.
        /// </summary>
        private async void slCaptureImage_Tapped(System.Object sender, EventArgs e)
        {
            try
            {
                if (!Constants.OPEN_PAGE)
                {
                    Constants.OPEN_PAGE = true;

                    this.svData.IsVisible = false;
                    this.slCapture.IsVisible = true;
                }
            }
            catch (Exception)
            {
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_PHOTO_VALUE,
                                                        Dictionary.LABEL_ERROR_VALUE,
                                                        "Error");
            }
            finally
            {
                Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Runs when the preview is tapped; it checks no OPEN_PAGE itself, and a "yes" answer
        /// reuses the capture-row handler to show the capture/select panel again.
        /// </summary>
        private async void slImage_Tapped(System.Object sender, EventArgs e)
        {
            if (await this.dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_DEPOSITS_VALUE,
                                                           Dictionary.LABEL_QUESTION_VALUE,
                                                           Dictionary.LABEL_BUTTON_YES_VALUE,
                                                           Dictionary.LABEL_BUTTON_NO_VALUE))
            {
                // The handler does not use sender or e, so passing null for both is harmless.
                this.slCaptureImage_Tapped(null, null);
            }
        }

        /// <summary>
        /// The Image raises an "IsLoading" change when loading starts and again when it ends.
        /// Trace: with isLoading at 1 the overlay turns on and the counter becomes 2; the next
        /// change turns it off, the counter reaches 3 and wraps back to 1. The pairing depends on
        /// these notifications arriving in start/end order.
        /// </summary>
        private void photoImage_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsLoading"))
            {
                if (this.isLoading.Equals(1))
                {
                    this.IsBusy = true;
                }
                else
                {
                    this.IsBusy = false;
                }

                this.isLoading++;

                if (this.isLoading > 2)
                {
                    this.isLoading = 1;
                }
            }
        }

        /// <summary>
        /// Focusing the hidden DatePicker opens its native dialog. Focus returns at once, so the
        /// flag is released straight away, and the chosen date arrives later through
        /// date_DateSelected.
        /// </summary>
        private void slDate_Tapped(System.Object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                // The picker itself is invisible; it is focused to get its dialog on screen.
                this.date.Focus();

                Constants.OPEN_PAGE = false;
            }
        }

        private void slTime_Tapped(System.Object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                this.time.Focus();

                Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Builds the same "DD/MON/YYYY" text as InitializeControls, with the day padded below 10,
        /// and writes it to both the visible entry and the hidden one read by the send handler.
        /// </summary>
        private async void date_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                String monthName = String.Concat(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(this.date.Date.Month).Take(3)).ToUpper();
                String strDay = (this.date.Date.Day < 10) ? String.Format("0{0}", this.date.Date.Day) : String.Format("{0}", this.date.Date.Day);
                this.fDateSelect.Text = this.etyDate.Text = String.Format("{0}/{1}/{2}", strDay, monthName, this.date.Date.Year);
            }
            catch (Exception)
            {
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_SELECT_DATE_VALUE,
                                                        Dictionary.LABEL_ERROR_VALUE,
                                                        "Error");
            }
        }

        /// <summary>
        /// Runs for every property change on the TimePicker, not only Time. TimeSpan text such as
        /// "14:05:00" is parsed as a time on today's date, then shown in twelve-hour form as
        /// "02:05" with the afternoon designator of Constants.cultureInfo.
        /// </summary>
        private void time_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.fTimeSelect.Text = this.etyTime.Text = Convert.ToDateTime(this.time.Time.ToString()).ToString("hh:mm tt", Constants.cultureInfo);
        }

        /// <summary>
        /// Shows two decimals once entry is finished; with Constants.cultureInfo using a period
        /// separator, "12.5" becomes "12.50". Empty text, "0.00", zero, negative values and text
        /// that is not a number leave the entry as it is.
        /// </summary>
        private void etyAmount_Completed(System.Object sender, EventArgs e)
        {
            double amount = 0;

            if (!String.IsNullOrEmpty(this.etyAmount.Text) && !this.etyAmount.Text.Equals("0.00"))
            {
                Double.TryParse(this.etyAmount.Text, NumberStyles.Float | NumberStyles.AllowThousands, Constants.cultureInfo, out amount);
            }

            if (amount > 0)
            {
                this.etyAmount.Text = amount.ToString("0.00", Constants.cultureInfo);
            }
        }

        /// <summary>
        /// Same normalising as etyAmount_Completed, so the amount is formatted whether the user
        /// presses done or just leaves the field.
        /// </summary>
        private void etyAmount_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            double amount = 0;

            if (!String.IsNullOrEmpty(this.etyAmount.Text) && !this.etyAmount.Text.Equals("0.00"))
            {
                Double.TryParse(this.etyAmount.Text, NumberStyles.Float | NumberStyles.AllowThousands, Constants.cultureInfo, out amount);
            }

            if (amount > 0)
            {
                this.etyAmount.Text = amount.ToString("0.00", Constants.cultureInfo);
            }
        }

        /// <summary>
        /// Always returns true, which stops the platform's default back action. OPEN_PAGE is taken
        /// before the yes/no popup's callback is posted and held until it is answered, and only
        /// "yes" calls Navigate with an empty page name.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await this.dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                                                                   Dictionary.LABEL_QUESTION_VALUE,
                                                                   Dictionary.LABEL_BUTTON_YES_VALUE,
                                                                   Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        await this.navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }
    }
}
