/*
 * Shows the signed-in user's profile, lets the user change the interface language, and opens
 * printer settings. The page is its own binding context, so the busy overlay in the markup follows
 * IsBusy. The constructor creates the services and starts InitialiceLabels, which fills every
 * label and fetches the company name, without blocking. Picking a language stores the new ID and calls
 * btnApply_Clicked, which reloads labels through ApiService and then refills the page. The static
 * Constants.OPEN_PAGE flag is shared by the tap handlers and Back, so only one popup or navigation
 * flow runs at a time.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;

namespace XamarinTordaRioApp.Views.ContentViews
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        #region Services

        /// <summary>
        /// Each page instance builds its own services in the constructor.
        /// </summary>
        private ApiService apiService;
        private DialogService dialogService;
        private NavigationService navigationService;

        #endregion
        
        public ProfilePage()
        {
            InitializeComponent();

            // The overlay layers in the markup bind IsVisible to this page's IsBusy, which needs
            // the page as its own context.
            this.BindingContext = this;
            this.apiService = new ApiService();
            this.dialogService = new DialogService();
            this.navigationService = new NavigationService();
            // Started without blocking the UI thread, which the awaited company name may need.
            _ = InitialiceLabels();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving this page records MainPage as the current page in the shared constant.
            Constants.ACTUAL_PAGE = "MainPage";
        }

        private async Task GetData()
        {
            lblCompany.Text = await apiService.GetCompanyName();
        }

        private async Task InitialiceLabels()
        {
            lblVersionValue.Text = Constants.LABEL_VERSION;
            lblProfile.Text = Dictionary.LABEL_ACCOUNT_VALUE;
            lblCompanyTitle.Text = Dictionary.LABEL_COMPANY_VALUE + ":";
            lblNameTitle.Text = Dictionary.LABEL_CLIENT_VALUE + ":";
            lblUserTitle.Text = Dictionary.LABEL_USER_VALUE + ":";
            lblEmailTitle.Text = Dictionary.LABEL_EMAIL_VALUE + ":";
            lblLanguageTitle.Text = Dictionary.LABEL_LANGUAGE_VALUE + ":";
            btnApply.Text = Dictionary.LABEL_BUTTON_APPLY_VALUE;
            lblVersion.Text = Dictionary.LABEL_DEVICE_VERSION_VALUE + ":";
            btnApply.Text = Dictionary.LABEL_BUTTON_APPLY_CHANGES_VALUE;
            lblName.Text = UserConf.UserInfo.Client_Alias;
            // The login goes in brackets after the user name, for example User_Name "Admin" and
            // Login "adm" give "Admin [adm]".
            lblUser.Text = UserConf.UserInfo.User_Name + " [" + UserConf.Login + "]";

            // A null or empty e-mail shows a fixed Spanish text that does not come from
            // Dictionary.
            if (!string.IsNullOrEmpty(UserConf.UserInfo.User_Email))
            {
                lblEmail.Text = UserConf.UserInfo.User_Email;
            }
            else
            {
                lblEmail.Text = "Correo electrónico no registrado";
            }

            lblPhoneV.Text = Constants.SO_VERSION;
            lblConfigDevices.Text = Dictionary.LABEL_DEVICE_CONFIG_VALUE;
            lblPrinter.Text = Dictionary.LABEL_PRINT_SETTINGS_VALUE;
            etyLanguageID.Text = Settings.Language;
            await GetData();

            // Only the ID "1" shows the Spanish name; any other stored ID shows the English one.
            if (etyLanguageID.Text.Equals("1"))
            {
                etyLanguage.Text = Dictionary.PROFILE_LABEL_SPANISH_VALUE;
            }
            else
            {
                etyLanguage.Text = Dictionary.PROFILE_LABEL_ENGLISH_VALUE;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap is ignored while another popup or navigation holds the flag; finally clears it
            // even when the popup throws.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // The current ID goes to the popup; a null result means nothing was picked and
                    // the language stays as it was.
                    var dat = await dialogService.ShowListViewLangPopup(etyLanguageID.Text);

                    if (dat != null)
                    {
                        var value = (LanguageValue)dat;
                        etyLanguage.Text = value.LanguageName;
                        etyLanguageID.Text = value.LanguageID.ToString();
                        // The call is not awaited, so the finally block can clear OPEN_PAGE before
                        // the labels finish reloading.
                        btnApply_Clicked(null,null);
                    }
                }
                catch (Exception es)
                {
                    await dialogService.ShowAlertPopup(
                        Dictionary.LABEL_PROFILE_ERROR_LANGUAGE_VALUE,
                        Dictionary.LABEL_ERROR_VALUE,
                        "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }


        #region POPUPS

        private async void Printer_Tapped(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    // The progress popup covers the navigation and is removed without animation
                    // once Navigate returns.
                    await dialogService.ShowProgressPopup();
                    await navigationService.Navigate("PrintSettingsPage", null);
                    await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, false);

                }
                catch (Exception ex)
                {

                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        #endregion
        
        private async void btnApply_Clicked(object sender, EventArgs e)
        {
            // Setting IsBusy shows the overlay and ProgressPage through the bindings while labels
            // reload.
            IsBusy = true;

            try
            {
                // The new ID is stored before labels are fetched and set, and InitialiceLabels runs
                // last to copy Dictionary values back onto the page.
                Settings.Language = etyLanguageID.Text;
                await apiService.GetLabels();
                await apiService.SetLabels();
                await InitialiceLabels();
            }
            catch (Exception ex)
            {
                // The caller does not await this handler, so a failed reload is reported here.
                await dialogService.ShowAlertPopup(
                    Dictionary.LABEL_PROFILE_ERROR_LANGUAGE_VALUE,
                    Dictionary.LABEL_ERROR_VALUE,
                    "Error");
            }
            finally
            {
                IsBusy = false;
            }

        }
        
        protected override bool OnBackButtonPressed()
        {
            // While the flag is set, Back is swallowed with no question shown.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool response = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);
                    if (response)
                    {
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            // Returning true stops the platform from handling Back, so the page stays until the
            // question popup's answer is handled on the main thread.
            return true;
        }
        
    }
}
