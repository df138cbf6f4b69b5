/*
 * Code-behind for a popup page that derives from Rg.Plugins.Popup's PopupPage, has its XAML
 * compiled at build time because of the XamlCompilation attribute, and is built with a
 * clsGeneralInformation argument.
 */
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Pages;
using XamarinTordaRioApp.Animations;
using XamarinTordaRioApp.clsLibraries;
using XamarinTordaRioApp.Libraries.Clases.Response;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepositDetailDialog : PopupPage
    {
        #region Constructor
        public DepositDetailDialog(clsGeneralInformation _clsGeneralInformation)
        {

       
        }
        #endregion


    }
}
