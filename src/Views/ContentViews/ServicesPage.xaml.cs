/*
 * Loads bill-payment service products and builds the picker from them. The constructor starts
 * FillProductBrands without blocking; it fetches the products as JSON and sorts them by name. It adds one
 * tappable tile to gdCompanys for each configured featured code found in the reply, and fills
 * ListProducts before that list is bound to listView and the localized texts are applied. A tile
 * shows a bundled logo file, or else image bytes stored in UserConf.ProductsImages, or else a text
 * label. OnAppearing and OnDisappearing switch the clear button's icon, and GetCurrentBalance can
 * write the balance into lblSaldo; every loading step reports failures through a popup rather than
 * throwing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Interfaces;
using ZXing.Net.Mobile.Forms;
using System.IO;
using XamarinTordaRioApp.Utils;
using Rg.Plugins.Popup.Services;
using ZXing;
using ZXing.Mobile;
using Plugin.Media;
using System.Text.RegularExpressions;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesPage : ContentPage
    {
        private ApiService apiService;
        private NavigationService navigationService;
        private DialogService dialogService;
        /// <summary>
        /// Raw JSON from the products request; FillProductBrands keeps it here and parses it into
        /// both the tiles and the list items.
        /// </summary>
        private string strListProducts;
        /// <summary>
        /// Items for listView. The constructor assigns this list as the items source once the
        /// first FillProductBrands call is started.
        /// </summary>
        private List<ListProducts> ListProducts = new List<ListProducts>();
        public ServicesPage()
        {
            InitializeComponent();
            listView.ItemTemplate = CreateServiceItemTemplate();

            // Bindings declared in the XAML resolve against this page's own members.
            BindingContext = this;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

            // Started without blocking the UI thread; ListProducts is the list that
            // FillProductBrands fills.
            _ = FillProductBrands();
            listView.ItemsSource = ListProducts;
            // InitializeControls contains no await, so its task is already complete.
            _ = InitializeControls();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // While the brand-selection or more-services panel is visible, the button gets a blank
            // icon; otherwise it gets the delete icon. Visibility is checked each time the page
            // appears.
            if (slBrandSelect.IsVisible || slMore.IsVisible)
            {
                btnClear.IconImageSource = "icono_blanco.png";
            }
            else { btnClear.IconImageSource = "alertas_borrar.png"; }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page always restores the blank icon and sets Constants.ACTUAL_PAGE to
            // MainPage.
            btnClear.IconImageSource = "icono_blanco.png";
            Constants.ACTUAL_PAGE = "MainPage";
        }

        /// <summary>
        /// Copies localized strings from Dictionary into the labels, button texts and entry
        /// placeholders; it runs synchronously even though it returns a Task.
        /// </summary>
        private async Task InitializeControls()
        {
            lblServices.Text = Dictionary.LABEL_SERVICES_VALUE;
            btnAtras.Text = Dictionary.LABEL_BUTTON_BACK_VALUE;
            lblServicesNo.Text = Dictionary.LABEL_NO_SERVICES_VALUE;
            lblMoreServices.Text = Dictionary.LABEL_MORE_SERVICES_VALUE;
            etSearch.Placeholder = Dictionary.LABEL_SEARCH_SERVICE_VALUE;
            btnMore.Text = Dictionary.LABEL_MORE_SERVICES_VALUE;
            etyReference.Placeholder = Dictionary.LABEL_ENTER_REFERENCE_VALUE;
            etyAmount.Placeholder = Dictionary.LABEL_ENTER_AMOUNT_VALUE;
            etyDV.Placeholder = Dictionary.LABEL_ENTER_DV_VALUE;
            btnNext.Text = Dictionary.LABEL_BUTTON_NEXT_VALUE;
            btnSend.Text = Dictionary.LABEL_BUTTON_SEND_VALUE;
            lblMoreServicesPri.Text = Dictionary.LABEL_MORE_SERVICES_VALUE;
            etyOriflameAccount.Placeholder = Dictionary.LABEL_ORIFLAME_SELECT_ACCOUNT_VALUE;
            lblAccountOriflameHeader.Text = Dictionary.LABEL_ORIFLAME_ACCOUNT_VALUE;
            lblDateOriflameHeader.Text = Dictionary.LABEL_ORIFLAME_DATE_VALUE;
            lblAmountOriflameHeader.Text = Dictionary.LABEL_ORIFLAME_AMOUNT_VALUE;
            lblOriflameChangeAccount.Text = Dictionary.LABEL_ORIFLAME_CHANGE_ACCOUNT_VALUE;
        }

        /// <summary>
        /// Deserializes the reply as a list of CurrentBalance and returns the Balance_Current of
        /// the last entry, parsed with Constants.cultureInfo. For example, two entries return the
        /// second one's value, and an empty list returns 0. On any exception the alert is shown and
        /// the value parsed before the failure is returned, which is 0 if nothing was parsed yet.
        /// </summary>
        private async Task<decimal> GetCurrentBalance(bool swActualiza = true)
        {
            decimal dcmSaldo = 0;
            try
            {
                List<CurrentBalance> lsSaldo = JsonConvert.DeserializeObject<List<CurrentBalance>>(await apiService.GetCurrentBalance());
                foreach (CurrentBalance prSaldo in lsSaldo)
                {
                    dcmSaldo = Convert.ToDecimal(prSaldo.Balance_Current, Constants.cultureInfo);
                    // With swActualiza true, each entry overwrites lblSaldo as currency text, so
                    // the last entry is the one left displayed.
                    if (swActualiza)
                    {
                        lblSaldo.Text = Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + Convert.ToDecimal(prSaldo.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
                    }
                }
            }
            catch (Exception error)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE,
                                            Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            return dcmSaldo;
        }

        private async Task FillProductBrands()
        {
            try
            {
                // Runs only while the grid has no children, so a repeated call does not duplicate
                // tiles.
                if (gdCompanys.Children.Count == 0)
                {
                    // Both service sub-product types are requested in one call; a null or empty
                    // reply takes the else branch, which hides the grid and shows the no-services
                    // label.
                    strListProducts = await apiService.GetProductsSaleType(new SubProductTypes[] { SubProductTypes.PagoDeServicios, SubProductTypes.PagoDeServiciosZentator });
                    if (!string.IsNullOrEmpty(strListProducts))
                    {
                        lblNoServicios.IsVisible = false;
                        slMore.IsVisible = true;
                        gdCompanys.IsVisible = true;
                        // The template array only supplies the element type; each JSON element is
                        // read into the anonymous shape of product, sptID, fee and name.
                        var objProductList = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(strListProducts, new[] { new { product = "", sptID = "", fee = 0.0, name = "" } });
                        // This is a deferred query, so every Where below and the later foreach
                        // re-run the ordering over the parsed array.
                        var sortedList = objProductList.ToList().OrderBy(s => s.name);
                        // Featured entries are separated by ';' and split on ','; the product code
                        // is the second field. For example, "a,P1;b,P2" asks for tiles P1 then P2,
                        // and codes absent from the reply are skipped. An entry without a comma
                        // throws, which ends the whole fill in the error alert.
                        string[] arrProductBrand = UserConf.ServicesMainProducts.Applicative_Value.Split(';');
                        // Column and row for the next tile in the three-column grid.
                        int c = 0, r = 0;
                        foreach (var strproductBrand in arrProductBrand)
                        {
                            var arrBrand = strproductBrand.Split(',');
                            var objBrand = sortedList.Where(w => w.product.Equals(arrBrand[1])).FirstOrDefault();
                            if (objBrand != null)
                            {
                                // AutomationId packs product, sptID, fee and name separated by
                                // '|', the same order as itemValue in the list plus the name.
                                Frame fraProducts = new Frame
                                {
                                    CornerRadius = 5,
                                    HasShadow = false,
                                    AutomationId = $"{objBrand.product.ToString()}|{objBrand.sptID}|{objBrand.fee}|{objBrand.name}",
                                    WidthRequest = 95,
                                    HeightRequest = 95,
                                };

                                // Dynamic resources keep the frame colors in step if those
                                // resource values change while the page is shown.
                                fraProducts.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                                fraProducts.SetDynamicResource(BackgroundColorProperty, "FrameBackgroundColor");

                                var tapGestureRecognizer = new TapGestureRecognizer();
                                tapGestureRecognizer.Tapped += OnButtonBrands;
                                fraProducts.GestureRecognizers.Add(tapGestureRecognizer);
                                // For the special-cased product code, the existence check uses the
                                // file name built from that code, while the image actually shown
                                // is replaced just below.
                                if (DependencyService.Get<Interfaces.IImageChecker>().DoesImageExist($"logo_{objBrand.product.ToString()}_SERVICES.png"))
                                {
                                    var imageName = $"logo_{objBrand.product.ToString()}_SERVICES.png";
                                    if (objBrand.product.ToString().Equals("PS_ECO01"))
                                    {
                                        imageName = $"logo_ECOGAS_SERVICES.png";
                                    }
                                    Image imgLogo = new Image
                                    {
                                        HorizontalOptions = LayoutOptions.Center,
                                        Source = imageName,
                                        Aspect = Aspect.AspectFit
                                    };
                                    fraProducts.Content = imgLogo;
                                }
                                else
                                {
                                    var swImage = false;
                                    // Stored images are matched by name, made from the product code
                                    // as "logo_<code>_SERVICES.png". The special-cased code is matched
                                    // by its own file name instead.
                                    var ProductsImagesSQLite = UserConf.ProductsImages.Where(x => x.name.Equals("logo_" + arrBrand[1] + "_SERVICES.png")).FirstOrDefault();
                                    if (objBrand.product.ToString().Equals("PS_ECO01"))
                                    {
                                        ProductsImagesSQLite = UserConf.ProductsImages.Where(z => z.name.Equals($"logo_ECOGAS_SERVICES.png")).FirstOrDefault();
                                    }
                                    if (ProductsImagesSQLite != null)
                                    {
                                        if (ProductsImagesSQLite.Source != null)
                                        {
                                            // The FromStream factory hands back a new stream
                                            // over the stored bytes each time it is called.
                                            Image imgLogo = new Image
                                            {
                                                HorizontalOptions = LayoutOptions.Center,
                                                Source = (ImageSource.FromStream(() => new System.IO.MemoryStream(ProductsImagesSQLite.Source))),
                                                Aspect = Aspect.AspectFit
                                            };
                                            fraProducts.Content = imgLogo;
                                        }
                                        else
                                        {
                                            swImage = true;
                                        }
                                    }
                                    else { swImage = true; }
                                    // Reached when no stored entry matches or the matched entry
                                    // has no bytes; the tile then shows the product name as
                                    // centered text.
                                    if (swImage)
                                    {
                                        var productLabel = objBrand.name;
                                        if (objBrand.product.ToString().Equals("PS_ECO01"))
                                        {
                                            productLabel = "ECOGAS";
                                        }
                                        Label lblLogo = new Label
                                        {
                                            HorizontalOptions = LayoutOptions.Center,
                                            VerticalOptions = LayoutOptions.Center,
                                            Text = productLabel,
                                            HorizontalTextAlignment = TextAlignment.Center,
                                            VerticalTextAlignment = TextAlignment.Center
                                        };
                                        fraProducts.Content = lblLogo;
                                    }
                                }
                                // Columns 0 to 2 fill first, then the layout wraps: after the
                                // third tile c is 2, so the fourth tile lands at column 0, row 1.
                                gdCompanys.Children.Add(fraProducts, c, r);
                                if (c.Equals(2))
                                {
                                    c = 0; r++;
                                }
                                else { c++; }
                            }
                        }
                        // Items are added only while listView has no items source, and each
                        // itemValue is product|sptID|fee, with fee formatted in the current
                        // culture.
                        if (listView.ItemsSource == null)
                        {
                            foreach (var prProduct in sortedList)
                            {
                                ListProducts.Add(new ListProducts
                                {
                                    itemValue = $"{prProduct.product.ToString()}|{prProduct.sptID.ToString()}|{prProduct.fee.ToString()}",
                                    itemText = prProduct.name
                                });
                            }
                        }
                        // Runs only after a non-empty product reply.
                        await GetRequiredVCProductCodes();
                    }
                    else { gdCompanys.IsVisible = false; lblNoServicios.IsVisible = true; slMore.IsVisible = false; }
                }
            }
            catch (Exception error)
            {
                // This catch covers the request, parsing, the config split and tile building.
                // Tiles added before a failure stay in gdCompanys, so the Children.Count check
                // skips any later call.
                await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_BRAND_VALUE,
                                                    Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Writes the product-code string from ApiService into etyBPData synchronously; the await
        /// is used only to show the alert on failure.
        /// </summary>
        private async Task GetRequiredVCProductCodes()
        {
            try
            {
                etyBPData.Text = apiService.GetRequiredVCProductCodes();
            }
            catch (Exception error)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_DV_PRODUCTS_VALUE,
                                                  Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }
    }
}
