/*
 * Moves between app pages by name and keeps Constants.ACTUAL_PAGE as the record of the page on
 * screen. Navigate does nothing when asked for the current page. Otherwise it pops the top page,
 * unless the target is in a listed set or the current page is "Ticket", stores the new name, and
 * then either pushes a fresh page on App.Navigator or replaces Application.Current.MainPage. At
 * the end it closes the flyout when App.Master is set. SetMainPage builds the master page inside a
 * NavigationPage and resets ACTUAL_PAGE to "MainPage".
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Views;
using XamarinTordaRioApp.Views.ContentViews;
using XamarinTordaRioApp.Views.ContentViews.OtherServices;
using XamarinTordaRioApp.Views.ContentViews.Reports;

namespace XamarinTordaRioApp.Services
{
    public class NavigationService
    {
        /// <summary>
        /// Used only for the logout call when the page name is empty.
        /// </summary>
        ApiService apiService = new ApiService();

        /// <summary>
        /// pageName must not be null, since Equals is called on it. Trace from "TAEPage" to
        /// "ServicesPage": the names differ and ServicesPage is not in the exempt list, so TAEPage
        /// is popped, ACTUAL_PAGE becomes "ServicesPage" and a new ServicesPage is pushed.
        /// strSource reaches only the pages whose constructors take it.
        /// </summary>
        public async Task Navigate(string pageName, string strSource = null)
        {
            bool swExecute = false;

            if (!pageName.Equals(Constants.ACTUAL_PAGE))
            { swExecute = true; }

            if (swExecute)
            {
                // Pages in this list are pushed over the current page instead of replacing it, so
                // going back returns to the page that opened them. For example, going from
                // "ReportsPage" to "BalancePage" pops nothing. An empty name also skips the pop.
                if (!pageName.Equals("BalancePage") && !pageName.Equals("TransactionsPage") 
                && !pageName.Equals("TransfersPage") && !pageName.Equals("TransfersReceivedPage") 
                && !pageName.Equals("SalesPage") && !pageName.Equals("ReportResultPage")
                && !pageName.Equals("TokaPage") && !pageName.Equals("PinesPage")
                    && !pageName.Equals("ReportPaymentsPage") && !pageName.Equals("RedesPeajePage")
                    && !pageName.Equals("PaymentsQRPage") && !pageName.Equals("PaymentsQRWellarioPage")
                    && !pageName.Equals("PrintSettingsPage") && !pageName.Equals("PrintSettingsPage")
                    && !Constants.ACTUAL_PAGE.Equals("Ticket") && !string.IsNullOrEmpty(pageName))
                    await App.Navigator.PopAsync();

                // Set before the switch, so a name with no matching case still pops the current
                // page and becomes ACTUAL_PAGE while nothing is pushed. An empty name leaves
                // ACTUAL_PAGE unchanged.
                if (!string.IsNullOrEmpty(pageName))
                    Constants.ACTUAL_PAGE = pageName;

                switch (pageName)
                {
                    // Replaces the whole root and discards the navigation stack rather than
                    // pushing.
                    case "LoginPage":
                        Application.Current.MainPage = new LoginPage();
                        break;
                    // After the pop above, unwinds the rest of the stack to the root page.
                    case "MainPage":
                        await App.Navigator.PopToRootAsync();
                        break;
                    case "TAEPage":
                        await App.Navigator.PushAsync(new TAEPage());
                        break;
                    case "ServicesPage":
                        await App.Navigator.PushAsync(new ServicesPage());
                        break;
                    case "OtherServicesPage":
                        await App.Navigator.PushAsync(new OtherServicesPage());
                        break;
                    case "PaymentsPage":
                        await App.Navigator.PushAsync(new PaymentsPage());
                        break;
                    case "PaymentsQRPage":
                        await App.Navigator.PushAsync(new PaymentsQRPage(strSource));
                        break;
                    case "PaymentsQRWellarioPage":
                        await App.Navigator.PushAsync(new PaymentsQRWellarioPage(strSource));
                        break;
                    case "ReportsPage":
                        await App.Navigator.PushAsync(new ReportsPage());
                        break;
                    case "RegisterDeposit":
                        await App.Navigator.PushAsync(new RegisterDeposit());
                        break;
                    case "AddTransfersPage":
                        await App.Navigator.PushAsync(new AddTransfersPage());
                        break;
                    case "BalancePage":
                        await App.Navigator.PushAsync(new BalancePage());
                        break;
                    case "TransactionsPage":
                        await App.Navigator.PushAsync(new TransactionsPage());
                        break;
                    case "ReportPaymentsPage":
                        await App.Navigator.PushAsync(new ReportPaymentsPage());
                        break;
                    case "TransfersPage":
                        await App.Navigator.PushAsync(new TransfersPage());
                        break;
                    case "TransfersReceivedPage":
                        await App.Navigator.PushAsync(new TransfersReceivedPage());
                        break;
                    case "ReportResultPage":
                        await App.Navigator.PushAsync(new ReportResultPage(strSource));
                        break;
                    case "SalesPage":
                        await App.Navigator.PushAsync(new SalesPage());
                        break;
                    case "ProfilePage":
                        await App.Navigator.PushAsync(new ProfilePage());
                        break;
                    case "TokaPage":
                        await App.Navigator.PushAsync(new TokaPage(strSource));
                        break;
                    case "PinesPage":
                        await App.Navigator.PushAsync(new PinesPage(strSource));
                        break;
                    case "RedesPeajePage":
                        await App.Navigator.PushAsync(new RedesPeajePage(strSource));
                        break;
                    case "GetTicketPage":
                        await App.Navigator.PushAsync(new GetTicketPage());
                        break;
                    case "PrintSettingsPage":
                        await App.Navigator.PushAsync(new PrintSettingsPage());
                        break;
                    case "NotificationsPage":
                        await App.Navigator.PushAsync(new NotificationsPage(false));
                        break;
                    // Empty name: logs out through the API, then shows the login page as the new
                    // root. ACTUAL_PAGE keeps the name of the page the user left.
                    case "":
                        await apiService.Logout();
                        Application.Current.MainPage = new LoginPage();
                        break;
                }
            }

            // Runs even when swExecute was false, so choosing the current page still closes the
            // flyout.
            if (App.Master != null)
                if (App.Master.IsPresented)
                    App.Master.IsPresented = false;
        }

        private static async Task Navigate<T>(T page) where T : Page
        {
            NavigationPage.SetHasBackButton(page, false);
            await App.Navigator.PushAsync(page);
        }

        /// <summary>
        /// Only "MasterPage" does anything; other names are ignored. Because ACTUAL_PAGE becomes
        /// "MainPage", a later Navigate("MainPage") skips the switch, since the name already
        /// matches.
        /// </summary>
        internal async Task SetMainPage(string pageName)
        {
            if (pageName == "MasterPage")
            {
                Application.Current.MainPage = new NavigationPage(new MasterPage());
                Constants.ACTUAL_PAGE = "MainPage";
            }
        }
    }
}
