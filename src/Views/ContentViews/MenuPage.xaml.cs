/*
 * Builds the side menu's list of sections, adds a payments entry when the API returns any QR
 * product types, and binds the list sorted by Id. Tapping an item shows a progress popup,
 * navigates to the item's Url, and then removes the popup. The logout button asks for confirmation
 * before navigating. Both handlers check and set the static Constants.OPEN_PAGE flag, so taps that
 * arrive while a navigation or dialog is in progress are ignored.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.AppCode;
using System.Linq;

namespace XamarinTordaRioApp.Views.ContentViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage {
        NavigationService navigationService;
        DialogService dialogService;
        ApiService apiService;

        /// <summary>
        /// Ids set the display order, not the order of this list. Id 5 is left free so the optional
        /// payments entry sorts between other services (4) and transfers (6).
        /// </summary>
        List<ListMenuOptions> opciones = new List<ListMenuOptions>() {
            new ListMenuOptions {
                Id = 1,
                Image = "ic_home.png",
                Etiqueta = Dictionary.LABEL_HOME_VALUE,
                Url = "MainPage"
            },
            new ListMenuOptions {
                Id = 2,
                Image = "ic_tae.png",
                Etiqueta = Dictionary.LABEL_TAE_VALUE,
                Url = "TAEPage"
            },
            new ListMenuOptions {
                Id = 3,
                Image = "ic_services.png",
                Etiqueta = Dictionary.LABEL_SERVICES_VALUE,
                Url = "ServicesPage"
            },
            new ListMenuOptions {
                Id = 4,
                Image = "ic_other_services.png",
                Etiqueta = Dictionary.LABEL_OTHER_SERVICES_VALUE,
                Url = "OtherServicesPage"
            },
            new ListMenuOptions {
                Id = 6,
                Image = "ic_report.png",
                Etiqueta = Dictionary.LABEL_TRANSFER_VALUE,
                Url = "AddTransfersPage"
            },
            new ListMenuOptions {
                Id = 7,
                Image = "ic_report.png",
                Etiqueta = Dictionary.LABEL_REGISTER_VALUE,
                Url = "RegisterDeposit"
            },
            new ListMenuOptions {
                Id = 8,
                Image = "ic_report.png",
                Etiqueta = Dictionary.LABEL_GET_TICKET_TILTE_VALUE,
                Url = "GetTicketPage"
            },
            new ListMenuOptions {
                Id = 9,
                Image = "ic_report.png",
                Etiqueta = Dictionary.LABEL_REPORTS_VALUE,
                Url = "ReportsPage"
            },
            new ListMenuOptions {
                Id = 10,
                Image = "ic_settings.png",
                Etiqueta = Dictionary.LABEL_ACCOUNT_VALUE,
                Url = "ProfilePage"
            }
        };

        public MenuPage() {
            InitializeComponent();
            this.navigationService = new NavigationService();
            dialogService = new DialogService();
            apiService = new ApiService();

            btnLogout.Text = Dictionary.LABEL_LOGOUT_VALUE;

            // Reading .Result blocks the constructor until the API call completes, so the menu is
            // built only after the answer arrives. Any non-empty string counts as available, and
            // its content is not inspected.
            var availableProductTypes = apiService.GetProductsSaleType(SubProductTypes.PaymentQR, SubProductTypes.PaymentQRWellario).Result;

            if(!string.IsNullOrEmpty(availableProductTypes)) {
                opciones.Add(
                    new ListMenuOptions {
                        Id = 5,
                        Image = "ic_report.png",
                        Etiqueta = Dictionary.LABEL_PAYMENTS_VALUE,
                        Url = "PaymentsPage"
                    }
               );
            }

            // After sorting, the appended entry shows fifth, giving the order 1, 2, 3, 4, 5, 6 and
            // so on. Without it, the list runs 1 to 4 and then 6 to 10.
            listView.ItemsSource = opciones.OrderBy(ob => ob.Id);
        }

        async void listView_ItemTapped(object sender, ItemTappedEventArgs e) {
            // The shared flag rejects a second tap, or a logout, until this navigation finishes.
            if(!(Constants.OPEN_PAGE)) {
                Constants.OPEN_PAGE = true;
                await dialogService.ShowProgressPopup();
                ListMenuOptions item = e.Item as ListMenuOptions;

                await navigationService.Navigate(item.Url);
                Constants.OPEN_PAGE = false;
                // Removes the progress page that ShowProgressPopup opened above, through the
                // dialog service's progressPage field.
                await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage);
            }
        }

        /// <summary>
        /// Hides the flyout by treating App.Master as a FlyoutPage and clearing IsPresented.
        /// </summary>
        private void Ocultar_Menu(object sender, System.EventArgs e) {
            ((FlyoutPage)App.Master).IsPresented = false;
        }

        void Cerrar_Sesion(object sender, System.EventArgs e) {
            if(!(Constants.OPEN_PAGE)) {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () => {
                    if(await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE)) {
                        // Navigation happens only when the user chooses the yes button.
                        await navigationService.Navigate("");
                    }
                    // The flag is cleared after either answer, so the menu accepts taps again.
                    Constants.OPEN_PAGE = false;
                });
            }
        }
    }
}
