/*
 * Drives the login screen. On first appearance, with no configuration loaded, it fetches the app
 * configuration, stores platform and device identifiers in Constants, sets the default language,
 * then loads configurations and languages. If that fails, it offers to close the app. It then
 * fills the texts from Dictionary and, when a saved session exists, restores the last credentials
 * and signs in automatically. Sign-in shows a progress popup and runs LogIn on a background task.
 * A successful login stores the user settings, registers the notification token and switches the
 * main page. Constants.OPEN_PAGE is a shared flag that stops the sign-in and link handlers from
 * running twice at once.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Used for loading configuration, logging in and out, registering the notification token
        /// and closing the app. One instance is created per page in the constructor.
        /// </summary>
        ApiService apiService;

        NavigationService navigationService;

        /// <summary>
        /// Shows the alerts and the progress popup. Its progressPage is the popup that every
        /// sign-in branch removes from PopupNavigation.
        /// </summary>
        DialogService dialogService;

        public LoginPage()
        {
            InitializeComponent();

            BindingContext = this;

            apiService = new ApiService();

            navigationService = new NavigationService();

            dialogService = new DialogService();

            // Sets the switch and username controls from stored settings at construction time.
            // OnAppearing may later overwrite the credential fields.
            InitializeControlsSession();

        }

        /// <summary>
        /// Evento que se ejecuta cuando se muestra la pagina.
        /// </summary>
        /// <returns></returns>

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {

                // Configuration is fetched only when none is loaded yet, so coming back to this
                // page skips the network setup.
                if (UserConf.Config == null)
                {

                    if (await apiService.GetConfigurationApp())
                    {
                        string StrSO = string.Empty;


                        // On a platform other than iOS or Android, StrSO stays empty and
                        // SO_VERSION keeps whatever value it had before.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            StrSO = "iOS";
                            Constants.SO_VERSION = "iOS v" + CrossDeviceInfo.Current.Version;
                        }
                        else if (Device.RuntimePlatform == "Android")
                        {
                            StrSO = "Droid";
                            Constants.SO_VERSION = "Android v" + CrossDeviceInfo.Current.Version;
                        }

                        // The device identifier is the model and the id joined by a slash; for
                        // example, model "X" with id "abc" gives "X/abc".
                        Constants.MAC = CrossDeviceInfo.Current.Model  + "/" + CrossDeviceInfo.Current.Id ;
                    Constants.PLATFORM = StrSO;

                    // The default language is set before SetConfigurations and GetLanguages, which
                    // run in that order.
                    Settings.Language = "1"; // Idioma default

                    await apiService.SetConfigurations();

                    await apiService.GetLanguages();
                }
                    else 
                    {
                        // Cierre de la aplicación por no poder obtener la configuración
                        if (await dialogService.ShowCloseAppPopup())
                        {
                            apiService.CloseApp();
                        }
                    }
                }

                // The texts are read only after the configuration calls have finished. Any
                // exception raised here, or anywhere in the try, leads to the close-app prompt
                // below.
                etyUser.Placeholder = Dictionary.LABEL_USER_VALUE.ToLower();
                lblWelcome.Text = Dictionary.LABEL_WELCOME_VALUE;
                etyPass.Placeholder = Dictionary.LABEL_PASSWORD_VALUE;
                lblRememberSession.Text = Dictionary.LABEL_SWITCH_NOT_FORGOT_SESSION_VALUE;
                btnOtherUser.Text = Dictionary.LABEL_BUTTON_OTHER_USERNAME_VALUE;
                btnStart.Text = Dictionary.LABEL_BUTTON_SINGIN_VALUE;
                btnAyuda.Text = Dictionary.LABEL_BUTTON_HELP_VALUE;
                btnUrl.Text = UserConf.Url_Help.Applicative_Value;

                // Se setea a false de nuevo, cuando entra desde PopAsync
                Constants.OPEN_PAGE = false;

                //Seteo del padding de la pantalla, debido a que en diferentes dispositivos se deben adaptar y que estén al mismo nivel en las imágenes
                Thickness thSL = new Thickness();
                // iOS gets a top padding of 30 and every other platform 10, with 20 on each side.
                if (Device.RuntimePlatform == "iOS")
                {
                    thSL = new Thickness(20, 30, 20, 0);
                } else
                {
                    thSL = new Thickness(20, 10, 20, 0);
                }
                slTop.Padding = thSL;

                //Si le dio check en el switch de no salirse de la sesión
                if (!string.IsNullOrEmpty(Settings.SaveSession))
                {
                    // Any non-empty SaveSession counts as a saved session. The handler is called
                    // directly with null arguments, and OPEN_PAGE was just reset above, so this
                    // automatic sign-in is not skipped by its guard.
                    swRememberSession.IsToggled = true;

                    etyUser.Text = Settings.LastUsername;
                    etyPass.Text = Settings.LastPassword;

                    btnStart_Clicked(null, null);
                }

            }
            catch (Exception ex)
            {
                
                // A failure in the setup above is not retried; the user can only confirm closing
                // the app.
                if (await dialogService.ShowCloseAppPopup())
                {
                    apiService.CloseApp();
                }

            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Stores the page name in shared Constants whenever this page is left.
            Constants.ACTUAL_PAGE = "LoginPage";

        }

        /// <summary>
        /// Metodo donde se inicializan los controles de Login.
        /// </summary>
        /// <returns></returns>

        private void InitializeControls()
        {
            

            // An empty SaveUser shows the free-text entry. Otherwise the entry is hidden, the
            // remembered username appears in a label, and the other-user button is shown.
            if (string.IsNullOrEmpty(Settings.SaveUser))
            {
                etyUser.IsVisible = true;
                slUser.IsVisible = false;
                etyUser.Text = string.Empty;
                btnOtherUser.IsVisible = false;
            }
            else
            {
                etyUser.IsVisible = false;
                slUser.IsVisible = true;
                // The username is copied into both the label and the hidden entry, because
                // btnStart_Clicked reads etyUser.Text.
                lblReUser.Text = etyUser.Text = Settings.LastUsername;
                btnOtherUser.IsVisible = true;
            }
        }

        /// <summary>
        /// Metodo donde se inicializan los controles de Login.
        /// </summary>
        /// <returns></returns>

        private void InitializeControlsSession()
        {
            // Only emptiness is checked, so any stored value turns the switch on.
            if (string.IsNullOrEmpty(Settings.SaveSession))
            {
                swRememberSession.IsToggled = false;
            }
            else
            {
                swRememberSession.IsToggled = true;
            }
            InitializeControls();
        }

        /// <summary>
        /// Evento que se ejecuta al presionar el botón de Ingresar
        /// </summary>
        /// <returns></returns>

        private async void btnStart_Clicked(object sender, EventArgs e)
        {
            // While OPEN_PAGE is true, further taps and the return key are ignored, so a second
            // sign-in cannot start during one in progress. The finally block clears the flag.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                //Se muestra loading
                await dialogService.ShowProgressPopup();


                try
                {
                    string ResponseMessage = string.Empty;

                    // The user field is rejected only when null, while the password is rejected
                    // when null or empty.
                    if (etyUser.Text == null || String.IsNullOrEmpty(etyPass.Text))
                    {
                        //Se quita loading
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_LOGIN_ERROR_USERNAME_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);

                    } else
                    {



                    // LogIn runs on a thread-pool task. An empty message means success, and any
                    // other text is the error shown to the user.
                    ResponseMessage = await Task.Run(() => apiService.LogIn(etyUser.Text, etyPass.Text));

                    // Se quita loading
                    if (String.IsNullOrEmpty(ResponseMessage))
                    {

                        Constants.countNotifications = 0;

                        //Setea variables
                        if (swRememberSession.IsToggled)
                        {
                            Settings.LastPassword = etyPass.Text;
                            Settings.SaveSession = "true";
                        }
                        else
                        {
                            Settings.LastPassword = String.Empty;
                            Settings.SaveSession = String.Empty;
                        }

                        // SaveUser is set on every successful login, so the next start shows the
                        // remembered-user layout.
                        Settings.SaveUser = "true";

                        Settings.LastUsername = etyUser.Text;

                        string FCMToken = Settings.FCMToken.ToString();

                        // The token is registered only when it is non-empty, and this uses the
                        // same credentials that just logged in.
                        if ( !String.IsNullOrEmpty(FCMToken) )
                        {
                            await Task.Run(() => apiService.Notification_Register_Token(etyUser.Text, etyPass.Text, FCMToken));
                        }

                        // Cambio de página principal
                        await navigationService.SetMainPage("MasterPage");


                        // Se quita loading
                        await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);

                    }
                    else
                    {
                            // On a rejected login, the password is cleared and Logout runs before
                            // the popup is removed.
                            await dialogService.ShowAlertPopup(ResponseMessage, Dictionary.LABEL_ERROR_VALUE, "Error");
                            etyPass.Text = null;

                            await apiService.Logout();

                            // Se quita loading
                           await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);
                    }

                    }

                }
                catch (Exception ex)
                {
                 

                    //Se quita loading
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_LOGIN_ERROR_SINGIN_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                    etyPass.Text = null;
                    await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);
                }
                finally
                {
                    // Runs on every path, including the validation branch, so the page accepts the
                    // next tap.
                    Constants.OPEN_PAGE = false;
                }

            }
        }

        private void btnOtherUser_Clicked(object sender, EventArgs e)
        {

            // Clearing SaveUser and rebuilding the controls brings back an empty username entry.
            Settings.SaveUser = string.Empty;
            InitializeControls();

        }

        private void etyPass_Completed(object sender, EventArgs e)
        {

            // Pressing return in the password field goes through the same path as the button,
            // including its OPEN_PAGE guard.
            btnStart_Clicked(sender, e);

        }

        private void ShowPass_Tapped(object sender, EventArgs e)
        {
            // The state is detected from the text the file image source produces, "File: " plus
            // the file name. The icon and IsPassword always change together.
            if (imgPass.Source.ToString().Equals("File: icono_no_mostrar.png"))
            {
                imgPass.Source = "icono_mostrar.png";
                etyPass.IsPassword = false;
            }
            else
            {
                imgPass.Source = "icono_no_mostrar.png";
                etyPass.IsPassword = true;
            }

        }

        /// <summary>
        /// Uses the same shared flag, so a second tap is ignored while the dialer launch is
        /// awaited.
        /// </summary>
        private async void btnContact_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                await Launcher.OpenAsync("tel:5550100000");

                Constants.OPEN_PAGE = false;

            }
        }

        private async void btnUrl_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                // The help address from configuration is opened with an http prefix, the same
                // value btnUrl displays.
                await Launcher.OpenAsync("http://" + UserConf.Url_Help.Applicative_Value);

                Constants.OPEN_PAGE = false;

            }
        }

        private async void btnAyuda_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                // The help image address from configuration is opened with an https prefix.
                await Launcher.OpenAsync("https://" + UserConf.Url_Help_Image.Applicative_Value);
                Constants.OPEN_PAGE = false;

            }
        }
    }
}
