/*
 * Code-behind for the home menu page. The constructor creates the three services, refreshes the
 * shared unread-notification count when a push token is stored, and then lays out the menu grid.
 * It blocks on each async call, so the page is only built after the API replies. Tapping a row
 * shows a progress popup, navigates by the row's page name, then removes the popup. OnAppearing
 * and OnDisappearing reset the row colours and redraw the toolbar badge from
 * Constants.countNotifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;
using XamarinTordaRioApp.Views;
using XamarinTordaRioApp.Interfaces;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused by every handler; dialogService.progressPage
        /// is the popup that each tap handler removes after navigating.
        /// </summary>
        private NavigationService navigationService;
        private DialogService dialogService;
        private ApiService apiService;

        public MainPage()
        {
            this.InitializeComponent();
            BindingContext = this;
            navigationService = new NavigationService();
            dialogService = new DialogService();
            apiService = new ApiService();

            if (!string.IsNullOrEmpty(Settings.FCMToken.ToString()))
            {
                var notifications = apiService.GetNotifications().Result;
                // The shared count only changes when the list has items, so an empty reply leaves
                // the previous count in place.
                if (notifications.Count() > 0)
                {
                    // Only notifications with Status 1 are counted toward the badge.
                    Constants.countNotifications = notifications.Where(x => x.Status == 1).Count();
                }
            }

            InitializeControls().Wait();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Child 0 is the header row and keeps its own colour. Every other row is reset here,
            // undoing the highlight that Button_Clicked applies when returning from a menu page.
            int index = 0;
            foreach (var option in gdOptions.Children)
            {
                if (index > 0)
                {
                    option.SetDynamicResource(BackgroundColorProperty, "MainBackgroundColor");
                }

                index++;
            }

            // The badge follows the count, so a count of zero clears a badge drawn earlier.
            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, btnNotifications, Constants.countNotifications.ToString(), Color.FromHex("#CC5510"), Color.FromHex("#FFFFFF"));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, btnNotifications, Constants.countNotifications.ToString(), Color.FromHex("#CC5510"), Color.FromHex("#FFFFFF"));
        }

        /// <summary>
        /// Has no awaits, so it runs synchronously when the constructor calls Wait(). It sets the
        /// label texts, then shows or hides the payments row depending on whether the dealer sells
        /// either QR product.
        /// </summary>
        private async Task InitializeControls()
        {
            lblWelcome.Text = Dictionary.LABEL_WELCOME_VALUE;
            lblUser.Text = UserConf.Login;
            lblTAE.Text = Dictionary.LABEL_TAE_VALUE;
            lblServices.Text = Dictionary.LABEL_SERVICES_VALUE;
            lblOtherServices.Text = Dictionary.LABEL_OTHER_SERVICES_VALUE;
            lblPayments.Text = Dictionary.LABEL_PAYMENTS_VALUE;
            lblReports.Text = Dictionary.LABEL_REPORTS_VALUE;

            var productsDealer = this.apiService.GetProductsSaleType(new SubProductTypes[] {SubProductTypes.PaymentQR, SubProductTypes.PaymentQRWellario} ).Result;

            // A non-empty reply means the dealer has at least one of the two QR products.
            if (!string.IsNullOrEmpty(productsDealer))
            {
                this.slPaymentsProduct.IsVisible = true;

                // All six rows are set back to an equal star height, which restores row 4 in case
                // it was collapsed earlier.
                foreach (var item in this.gdOptions.RowDefinitions)
                {
                    item.Height = new GridLength(1, GridUnitType.Star);
                }
            }else
            {
                this.slPaymentsProduct.IsVisible = false;
                var rowIndex = 0;

                foreach (var item in this.gdOptions.RowDefinitions)
                {
                    // Row 4 holds slPaymentsProduct. A height of 0 lets the other five rows share
                    // the space.
                    if (rowIndex == 4)
                    {
                        item.Height = 0;
                    }
                    
                    rowIndex++;
                }
            }

            // Only visible rows get the bottom gap, so the hidden payments row adds no extra
            // space.
            foreach (var view in this.gdOptions.Children.Where(w => w.IsVisible).AsEnumerable())
            {
                view.Margin = new Thickness(0, 0, 0, 5);
            }
            

            int index = 0;
            foreach (var option in gdOptions.Children)
            {
                if (index > 0)
                {
                    option.SetDynamicResource(BackgroundColorProperty, "MainBackgroundColor");
                }

                index++;
            }
        }

        /// <summary>
        /// Highlights the tapped row, then navigates to the page named in that row's
        /// CommandParameter, for example "TAEPage".
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            (sender as StackLayout)?.SetDynamicResource(BackgroundColorProperty, "ButtonRegresarBackgroundColor");
            string page = ((TappedEventArgs)e).Parameter.ToString();
            await dialogService.ShowProgressPopup();
            await navigationService.Navigate(page);
            // The popup is removed without animation here; the other two handlers animate its
            // removal.
            await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, false);
        }

        private async void Config_Tapped(object sender, EventArgs e)
        {
            await dialogService.ShowProgressPopup();
            await navigationService.Navigate("ProfilePage");
            await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);
        }

        private async void btnNotifications_Clicked(object sender, EventArgs e)
        {
            await dialogService.ShowProgressPopup();
            await navigationService.Navigate("NotificationsPage");
            await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);
        }

        /// <summary>
        /// Always returns true, so the system back action never runs. Constants.OPEN_PAGE is set
        /// before the question is shown and cleared afterwards, which stops repeated back presses
        /// from stacking more popups.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                        Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        await navigationService.Navigate("");
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }
    }
}
