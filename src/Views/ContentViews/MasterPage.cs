/*
 * The signed-in shell: a flyout page with MenuPage as its menu and a NavigationPage over MainPage
 * as its detail. It publishes itself as App.Master and the detail navigation as App.Navigator, the
 * two that NavigationService and MenuPage work through.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public class MasterPage : FlyoutPage
    {
        public MasterPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            App.Master = this;
            Flyout = new MenuPage();
            App.Navigator = new NavigationPage(new MainPage());
            Detail = App.Navigator;
        }
    }
}
