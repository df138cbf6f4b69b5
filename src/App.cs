/*
 * Picks the first page from a constructor flag and keeps one navigation service and one dialog
 * service for the app's lifetime. On resume these run in a fixed order: show the progress popup,
 * navigate, then remove that popup page through the popup plugin.
 */
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Views;
using XamarinTordaRioApp.Views.ContentViews;
using Xamarin.Forms;

namespace XamarinTordaRioApp
{
    public partial class App : Application
    {
        #region FIELDS
        readonly NavigationService navigationService;
        readonly DialogService dialogService;
        #endregion

        #region PROPERTIES
        public static NavigationPage Navigator { get; internal set; }
        public static MasterPage Master { get; internal set; }
        #endregion

        #region INITS
        public App(bool shallNavigate)
        {
            InitializeComponent();
            navigationService = new NavigationService();
            dialogService = new DialogService();
            if(shallNavigate)
                MainPage = new NotificationsPage(true);
            else
            MainPage = new LoginPage();

            // Each "NotificationData" message replaces MainPage with a new NotificationsPage,
            // whatever page was showing.
            if(Device.RuntimePlatform == "iOS"){
                MessagingCenter.Subscribe<object>(this, "NotificationData", (obj) =>
                {
                    MainPage = new NotificationsPage(true);
                });
            }
        }
        #endregion

        #region LIFECYCLE EVENTS
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            // With no user configuration, resume does nothing and the current page stays as it is.
            if (UserConf.Config != null)
            {
                await dialogService.ShowProgressPopup();
                await navigationService.Navigate(Constants.ACTUAL_PAGE, null);
                // This runs only after navigation completes, and it removes
                // dialogService.progressPage, so it relies on ShowProgressPopup having pushed that
                // page.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage);
            }
        }
        #endregion

    }
}
