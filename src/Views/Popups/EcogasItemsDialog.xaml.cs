/*
 * Builds a popup of selectable tiles from a JSON product list and reports the choice through
 * shared static state in Constants. The constructor resets Constants.RESPONSE and sets the header
 * logo. It then adds one tappable Frame for each product whose name contains "ecogas". Each tile
 * shows a bundled logo, a logo stored as bytes in UserConf.ProductsImages, or the product name. A
 * tile tap or the cancel button closes the popup and completes Constants.TCSSTRING with the tile's
 * packed details or an empty string, and Constants.RESPONSE lets only the first of these answer.
 */
#pragma warning disable RCS1046
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EcogasItemsDialog : PopupPage
    {
        public EcogasItemsDialog(string strListProducts)
        {
            InitializeComponent();
            // Cleared here so the first tap or cancel in this popup is accepted; both handlers set
            // it to true once they answer.
            Constants.RESPONSE = false;

            int count = 0;
            // The header logo comes from a bundled image first, then from a stored byte array; if
            // neither exists, imgTitle has no source.
            if (Xamarin.Forms.DependencyService.Get<IImageChecker>().DoesImageExist($"logo_ECOGAS_SERVICES.png"))
            {
                imgTitle.Source = "logo_ECOGAS_SERVICES.png";
            }
            else
            {
                ProductsImages obj = UserConf.ProductsImages.Where(z => z.name.Equals("logo_ECOGAS_SERVICES.png")).FirstOrDefault();
                if (obj != null)
                {
                    if (obj.Source != null)
                    {
                        imgTitle.Source = ImageSource.FromStream(() => new MemoryStream(obj.Source));
                    }
                }
            }
            // Expects a JSON array of objects with product, name, fee and sptID fields; the
            // anonymous array only supplies the target shape.
            var arrBrands = JsonConvert.DeserializeAnonymousType(strListProducts, new[] { new { product = "", name = "", fee = 0d, sptID = "" } });
            // The match is case-insensitive through ToLower, so both "ECOGAS Home" and "ecogas"
            // qualify; tiles are laid out in name order.
            foreach (var objBrand in arrBrands.Where(z => z.name.ToLower().Contains("ecogas")).OrderBy(s => s.name).ToList())
            {
                // Each tile gets its own equal star row, so the tiles split the height of
                // gdCompanys evenly, and count tracks the matching row index.
                gdCompanys.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // AutomationId carries the answer as the fields product, sptID, fee and name,
                // joined by pipes in that order. For product "A1", sptID "7", fee 2.5 and name
                // "Ecogas Plus" it is "A1|7|2.5|Ecogas Plus", with fee written in the current
                // culture's number format.
                Frame objFrame = new Frame
                {
                    AutomationId = $"{objBrand.product}|{objBrand.sptID}|{objBrand.fee}|{objBrand.name}",
                    CornerRadius = 5,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                objFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                objFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += OnButtonBrands;
                objFrame.GestureRecognizers.Add(tapGestureRecognizer);
                // The logo name is built from the product code, so product "A1" gives
                // "logo_A1_SERVICES_LIST.png", and the lookup order matches the header logo.
                if (Xamarin.Forms.DependencyService.Get<IImageChecker>().DoesImageExist($"logo_{objBrand.product.ToString()}_SERVICES_LIST.png"))
                {
                    Image objImage = new Image();
                    objImage.HorizontalOptions = LayoutOptions.Center;
                    objImage.Source = $"logo_{objBrand.product.ToString()}_SERVICES_LIST.png";
                    objImage.Aspect = Aspect.AspectFit;
                    objFrame.Content = objImage;
                }
                else
                {
                    // Set when there is no stored entry or the entry has no bytes, so the tile
                    // shows the product name instead of an empty frame.
                    bool blnNoImage = false;
                    ProductsImages obj = UserConf.ProductsImages.Where(z => z.name.Equals($"logo_{objBrand.product.ToString()}_SERVICES_LIST.png")).FirstOrDefault();
                    if (obj != null)
                    {
                        if (obj.Source != null)
                        {
                            Image objImage = new Image();
                            objImage.HorizontalOptions = LayoutOptions.Center;
                            objImage.Source = ImageSource.FromStream(() => new MemoryStream(obj.Source));
                            objImage.Aspect = Aspect.AspectFit;
                            objFrame.Content = objImage;
                        }
                        else
                        {
                            blnNoImage = true;
                        }
                    }
                    else
                    {
                        blnNoImage = true;
                    }
                    if (blnNoImage)
                    {
                        Label objLabel = new Label
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            Text = objBrand.name,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                        };
                        objFrame.Content = objLabel;
                    }
                }
                Grid.SetRow(objFrame, count);
                gdCompanys.Children.Add(objFrame);
                count++;
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await InitialiceLabels();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cleared whenever the popup leaves the screen, whether it was closed by a tap or by
            // cancel.
            Constants.OPEN_PAGE = false;
        }

        async Task InitialiceLabels()
        {
            fTitle.Text =  Dictionary.LABEL_SELECT_VALUE;
            fSuccess.Text =  Dictionary.LABEL_BUTTON_CANCEL_VALUE;
        }


        async void OnButtonBrands(object sender, EventArgs e)
        {
            // Because of this guard, only one answer reaches TCSSTRING, even if more taps arrive
            // while the popup is closing.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                Frame obj = (Frame)sender;
                PopupNavigation.Instance.PopAsync(true);
                // The result is the tapped tile's packed AutomationId string.
                Constants.TCSSTRING.SetResult(obj.AutomationId);
            }
        }

        private void fSuccess_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                PopupNavigation.Instance.PopAsync(true);
                // Cancel answers with an empty string, which tells the caller that no tile was
                // chosen.
                Constants.TCSSTRING.SetResult(string.Empty);
            }
        }
    }
}
