/*
 * Shows a titled product picture and closes on the back button. The constructor takes the image
 * from the given path when the platform checker reports that it exists, otherwise from the cached
 * product image whose name equals it. Disappearing clears the open-page flag.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Linq;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageDialog : PopupPage
    {
        public ImageDialog(string strTitle, string strSource)
        {
            InitializeComponent();

            fTitle.Text = strTitle;

            IImageChecker checker = DependencyService.Get<IImageChecker>();

            if (checker.DoesImageExist(strSource))
            {
                img.Source = strSource;
            }
            else
            {
                ProductsImages tmpImg = UserConf.ProductsImages.Where(z => z.name.Equals(strSource)).FirstOrDefault();

                // With no matching name or no bytes, the image keeps the empty source set in the
                // XAML.
                if (tmpImg != null && tmpImg.Source != null)
                {
                    img.Source = ImageSource.FromStream(() => new MemoryStream(tmpImg.Source));
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Replaces the button's XAML text each time the popup appears.
            fSuccess.Text = Dictionary.LABEL_BUTTON_BACK_VALUE;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs whenever the popup disappears, not only after this button's close.
            Constants.OPEN_PAGE = false;
        }
        private void OnClose(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
