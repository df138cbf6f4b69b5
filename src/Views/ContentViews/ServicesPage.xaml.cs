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

        /*
        * Drives the biller sale screen in two steps: choosing a biller tile configures the form, and the
        * Next button validates the input and shows or sends the payment. OnButtonBrands reads the
        * biller's code, id, fee and display text from the tapped frame into hidden entries.
        * btnNext_Clicked later reads those entries back to build the sale through
        * apiService.FillSaleObject. The shared UserConf.newSaleServices object is cleared on each biller
        * choice and read after FillSaleObject returns an empty string. What happens next depends on
        * whether the biller is listed in UserConf.ServicesFixedProviderAmount or
        * UserConf.ServicesShowData, has a pay list, or none of these.
        */
        /// <summary>
        /// Handles a tap on a biller tile. The tile's AutomationId holds four '|'-separated values:
        /// code, id, fee and display text. For example, "A|12|8.50|Brand" gives code "A", id "12",
        /// fee "8.50" and text "Brand". An AutomationId with fewer than four parts throws
        /// IndexOutOfRangeException, which the catch turns into the products error popup.
        /// </summary>
        private async void OnButtonBrands(object sender, EventArgs e)
        {
            try
            {
                // Stays true for every biller except "PS_ECO01". For that code EcogasItems decides
                // whether the page moves on to the sale form.
                bool swGoService = true;
                var parent = (Frame)sender;
                string[] strValues = parent.AutomationId.Split('|');
                etyBrandCode.Text = strValues[0].ToString();
                etyBrandText.Text = strValues[3].ToString();
                etySptId.Text = strValues[1].ToString();
                etyFee.Text = strValues[2].ToString();
                // The code match is exact and case-sensitive, so only "PS_ECO01" triggers the
                // extra EcogasItems step.
                if (etyBrandCode.Text.ToString().Equals("PS_ECO01"))
                {
                    swGoService = await EcogasItems();
                }
                if (swGoService)
                {
                    // Resets the sale form to its first-step state: fields are emptied, totals and
                    // Send are hidden, and Next is shown. Any data left from an earlier biller is
                    // not reused.
                    etyReference.Text = string.Empty;
                    etyDV.Text = string.Empty;
                    etyAmount.Text = string.Empty;
                    slTotals.IsVisible = false;
                    btnSend.IsVisible = false;
                    btnNext.IsVisible = true;
                    slJMASInfo.IsVisible = false;
                    slOriflameInfo.IsVisible = false;
                    slAccountOriflame.IsVisible = true;
                    etyAmount.IsEnabled = true;
                    // Drops the previous sale object so that btnNext_Clicked works only with what
                    // the next FillSaleObject call produces.
                    UserConf.newSaleServices = null;
                    etyReference.Keyboard = Keyboard.Numeric;

                    // The logo is looked up in three stages. The first is an image bundled with
                    // the app, checked through IImageChecker. The second is a downloaded byte
                    // array in UserConf.ProductsImages. The last falls back to the biller's text
                    // in lblService.
                    imgService.IsVisible = true;
                    lblService.IsVisible = false;

                    if (DependencyService.Get<IImageChecker>().DoesImageExist("logo_" + etyBrandCode.Text + "_SERVICES.png"))
                    {
                        imgService.Source = "logo_" + etyBrandCode.Text + "_SERVICES.png";
                    }
                    else
                    {
                        bool swImageNotFound = false;

                        // Matches the exact file name. If several entries share a name,
                        // FirstOrDefault picks the first one.
                        ProductsImages productsImage = UserConf.ProductsImages.Where(z => z.name.Equals("logo_" + etyBrandCode.Text + "_SERVICES.png")).FirstOrDefault();
                        if (productsImage != null)
                        {
                            if (productsImage.Source != null)
                            {
                                // The lambda returns a new stream over the stored bytes each
                                // time ImageSource asks for it.
                                imgService.Source = ImageSource.FromStream(() => { return new MemoryStream(productsImage.Source); });
                            }
                            else
                            {
                                swImageNotFound = true;
                            }
                        }
                        else
                        {
                            // There is no downloaded entry for this name, so the text label is
                            // used instead of an image.
                            swImageNotFound = true;
                        }
                        if (swImageNotFound)
                        {
                            imgService.IsVisible = false;
                            lblService.IsVisible = true;
                            lblService.Text = etyBrandText.Text;
                        }
                    }

                    gdReference.IsVisible = true;
                    // The display text is compared case-insensitively, so "Oriflame" and
                    // "ORIFLAME" both hide the amount field.
                    if (strValues[3].ToString().ToLower().Equals("oriflame"))
                    {
                        gdAmount.IsVisible = false;
                    }
                    else if (UserConf.ServicesFixedProviderAmount.Applicative_Value.Contains(strValues[0].ToString()))
                    {
                        gdAmount.IsVisible = false;
                    }
                    else
                    {
                        gdAmount.IsVisible = true;
                    }

                    // Same substring test against etyBPData's text. Only billers found there show
                    // and require the check digit field.
                    if (etyBPData.Text.Contains(strValues[0].ToString()))
                    {
                        slDV.IsVisible = true;
                    }
                    else
                    {
                        slDV.IsVisible = false;
                    }
                    // Switches the page from the brand-selection panels to the sale form and
                    // enables the back button.
                    slMoreServices.IsVisible = false;
                    slBrandSelect.IsVisible = false;
                    slVenta.IsVisible = true;
                    slMore.IsVisible = false;
                    btnAtras.IsVisible = true;
                    btnClear.IconImageSource = "alertas_borrar.png";
                }
                else
                {
                    etyBrandCode.Text = string.Empty;
                    etyBrandText.Text = string.Empty;
                    etySptId.Text = string.Empty;
                    etyFee.Text = string.Empty;
                }
            }
            catch (Exception x)
            {
                await dialogService.ShowAlertPopup(
                    Dictionary.LABEL_SERVICES_ERROR_PRODUCTS_VALUE,
                    Dictionary.LABEL_ERROR_VALUE,
                    "Error");
            }
        }
        /// <summary>
        /// Validates the form, builds the sale through apiService.FillSaleObject and shows the
        /// result for the chosen biller.
        /// </summary>
        private async void btnNext_Clicked(object sender, EventArgs e)
        {
            // Constants.OPEN_PAGE works as a reentrancy flag. A second tap while the first call is
            // still awaiting does nothing. The finally block clears the flag on every exit,
            // including the early returns after each validation popup.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    string strMessage = string.Empty;
                    //validations
                    if (string.IsNullOrEmpty(etyReference.Text))
                    {
                        // A return inside try still runs finally, so the flag, the busy state and
                        // the clear icon are restored after each validation popup.
                        await dialogService.ShowAlertPopup(
                            Dictionary.LABEL_SERVICES_ERROR_REFERENCE_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE,
                            "Error");
                        return;
                    }
                    // Amount checks apply only while gdAmount is visible. Fixed-amount and
                    // Oriflame billers hide it, so they skip these checks.
                    if (gdAmount.IsVisible && string.IsNullOrEmpty(etyAmount.Text))
                    {
                        await dialogService.ShowAlertPopup(
                            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE,
                            "Error");
                        return;

                    }
                    // Parsing uses Constants.cultureInfo, so the decimal separator follows that
                    // culture. Text that does not parse throws and shows the next-step error from
                    // the catch. Zero and negative amounts are rejected, for example "0" or "-5".
                    if (gdAmount.IsVisible && !string.IsNullOrEmpty(etyAmount.Text) && Convert.ToDouble(etyAmount.Text, Constants.cultureInfo) <= 0)
                    {
                        await dialogService.ShowAlertPopup(
                            Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_VALUE,
                            Dictionary.LABEL_ERROR_VALUE,
                            "Error");
                        return;
                    }
                    // The check digit is required only when slDV was shown for this biller in
                    // OnButtonBrands.
                    if (slDV.IsVisible && string.IsNullOrEmpty(etyDV.Text))
                    {
                        await dialogService.ShowAlertPopup(
                            Dictionary.LABEL_SERVICES_ERROR_DV_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE,
                            "Error");
                        return;
                    }
                    if (string.IsNullOrEmpty(etyBrandText.Text))
                    {
                        await dialogService.ShowAlertPopup(
                            Dictionary.LABEL_SERVICES_ERROR_BRAND_EMPTY_VALUE,
                            Dictionary.LABEL_ERROR_VALUE,
                            "Error");
                        return;
                    }

                    // The clear icon is blanked while the request runs, and finally puts
                    // "alertas_borrar.png" back.
                    btnClear.IconImageSource = "icono_blanco.png";
                    IsBusy = true;

                    double dbAmount = 0;
                    int intDV = 0;

                    if (!string.IsNullOrEmpty(etyDV.Text))
                    {
                        // Convert.ToInt32 uses the current culture and throws on non-numeric text,
                        // which ends in the catch. An empty field leaves the check digit at 0.
                        intDV = Convert.ToInt32(etyDV.Text);
                    }

                    // An empty or hidden amount is sent as 0. Fixed-amount billers then get their
                    // amount from the response.
                    if (!string.IsNullOrEmpty(etyAmount.Text))
                    {
                        dbAmount = Convert.ToDouble(etyAmount.Text, Constants.cultureInfo);
                    }

                    string strInfo = await apiService.FillSaleObject(
                                                                etyReference.Text,
                                                                etyBrandCode.Text,
                                                                Convert.ToInt32(etySptId.Text),
                                                                Convert.ToDouble(etyFee.Text, Constants.cultureInfo),
                                                                intDV,
                                                                dbAmount
                                                            );
                    // Every branch below reads UserConf.newSaleServices, which OnButtonBrands set
                    // to null. If it is still null here, the exception ends in the catch.
                    if (string.IsNullOrEmpty(strInfo))
                    {
                        imgAmount.Source = "icono_blanco.png";

                        //JMAS and Ecogas Validation
                        if (UserConf.ServicesFixedProviderAmount.Applicative_Value.Contains(etyBrandCode.Text))
                        {
                            double dbAmountJMAS = 0;
                            // Set by any of the three branches to ask for ClearControls once they
                            // all finish.
                            bool swClean = false;

                            if (UserConf.newSaleServices.producto.Equals("JMAS"))
                            {
                                gdAmount.IsVisible = true;
                                slJMASInfo.IsVisible = true;
                                string strName = string.Empty;
                                string strAdress = string.Empty;
                                // Reads the debtor's name, address and balance from the response's
                                // optional fields, matched by exact field name. Fields with other
                                // names are skipped, and a missing "importe" leaves the balance at
                                // 0.
                                foreach (OptionalFields optionalField in UserConf.newSaleServices.optionalFields)
                                {
                                    if (optionalField.name.Equals("nombre"))
                                    {
                                        strName = optionalField.value;
                                    }
                                    else if (optionalField.name.Equals("direccion"))
                                    {
                                        strAdress = optionalField.value;
                                    }
                                    else if (optionalField.name.Equals("importe"))
                                    {
                                        // Parsed with Constants.cultureInfo. A value such as
                                        // "250.00" becomes 250.
                                        dbAmountJMAS = Convert.ToDouble(optionalField.value, Constants.cultureInfo);
                                    }
                                }

                                lblName.Text = strName;
                                lblAddress.Text = strAdress;
                                lblAmountJMAS.Text = Dictionary.LABEL_ADEUDO_VALUE + ": " + dbAmountJMAS.ToString("c", Constants.cultureInfo);
                                etyAmount.Text = dbAmountJMAS.ToString("0.00", Constants.cultureInfo);
                                etyAmount.IsEnabled = false;
                                // The total is the fee plus the debt. For example, a fee of 10 and
                                // an importe of 250 give a subtotal of 250 and a total of 260, and
                                // etyAmount shows "250.00".
                                UserConf.newSaleServices.dbSubTotal = dbAmountJMAS;
                                UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal;

                                // With no balance due, the user is asked whether to pay in advance
                                // instead of being stopped.
                                if (dbAmountJMAS.Equals(0))
                                {
                                    bool swQuestion = await dialogService.ShowQuestionPopup(
                                                                    await apiService.StringFormatQuestion(
                                                                                            string.Format(Dictionary.LABEL_QUESTION_SERVICES_PAYMENT_ADVANCE_VALUE,
                                                                                            etyReference.Text)
                                                                                          ),
                                                                    Dictionary.LABEL_QUESTION_VALUE,
                                                                    Dictionary.LABEL_BUTTON_YES_VALUE,
                                                                    Dictionary.LABEL_BUTTON_NO_VALUE);

                                    if (swQuestion)
                                    {
                                        // The agent accepted, so the amount is reopened for typing
                                        // while the reference stays locked. The totals shown here
                                        // use the zero subtotal (the total equals the fee) and are
                                        // not recalculated in this method.
                                        etyAmount.Text = string.Empty;
                                        etyAmount.IsEnabled = true;
                                        etyReference.IsEnabled = false;
                                        etyDV.IsEnabled = true;
                                        lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                                        lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                        slTotals.IsVisible = true;
                                        btnSend.IsVisible = true;
                                        btnNext.IsVisible = false;
                                    }
                                    else
                                    {
                                        swClean = true;
                                    }
                                }
                                else
                                {
                                    etyReference.IsEnabled = false;
                                    etyAmount.IsEnabled = false;
                                    etyDV.IsEnabled = false;
                                    // With a balance due, every field is locked. Tapping the
                                    // amount icon runs btnImporte_Clicked, the only route this
                                    // page offers to change the amount from here.
                                    imgAmount.Source = "alertas_monto_parcial.png";

                                    var tapGestureRecognizer = new TapGestureRecognizer();
                                    tapGestureRecognizer.Tapped += btnImporte_Clicked;
                                    // A new recognizer is added on every pass through this branch.
                                    // Recognizers already added remain attached.
                                    imgAmount.GestureRecognizers.Add(tapGestureRecognizer);
                                    lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                                    lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                    slTotals.IsVisible = true;
                                    btnSend.IsVisible = true;
                                    btnNext.IsVisible = false;
                                }
                            }

                            // This branch takes the amount from dbSubTotal, which the response has
                            // already filled. It does not read optional fields.
                            if (UserConf.newSaleServices.producto.Equals("ANTAD"))
                            {
                                dbAmount = UserConf.newSaleServices.dbSubTotal;
                                if (dbAmount < 0)
                                {
                                    dbAmount = 0;
                                }
                                etyAmount.Text = dbAmount.ToString("0.00", Constants.cultureInfo);
                                etyAmount.IsEnabled = false;
                                // Converting a double with a culture returns the same value, so
                                // this stores the clamped amount back unchanged.
                                UserConf.newSaleServices.dbSubTotal = Convert.ToDouble(dbAmount, Constants.cultureInfo);
                                UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal;
                                etyReference.IsEnabled = false;
                                etyAmount.IsEnabled = false;
                                etyDV.IsEnabled = false;
                                gdAmount.IsVisible = true;
                                lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                                lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                // Totals and Send are shown before the zero check. A zero balance
                                // then clears them again through ClearControls.
                                slTotals.IsVisible = true;
                                btnSend.IsVisible = true;
                                btnNext.IsVisible = false;
                                if (dbAmount.Equals(0))
                                {
                                    await dialogService.ShowAlertPopup(
                                        Dictionary.LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT_VALUE,
                                        Dictionary.LABEL_ERROR_VALUE,
                                        "Error");
                                    swClean = true;
                                }
                            }

                            // Reads the same name, address and importe fields as the "JMAS"
                            // branch. The difference is that a zero balance shows an alert and
                            // clears the form instead of offering an advance payment.
                            if (UserConf.newSaleServices.producto.Equals("ECOGAS"))
                            {
                                gdAmount.IsVisible = true;
                                slJMASInfo.IsVisible = true;
                                string strName = string.Empty;
                                string strAdress = string.Empty;
                                foreach (OptionalFields optionalField in UserConf.newSaleServices.optionalFields)
                                {
                                    if (optionalField.name.Equals("nombre"))
                                    {
                                        strName = optionalField.value;
                                    }
                                    else if (optionalField.name.Equals("direccion"))
                                    {
                                        strAdress = optionalField.value;
                                    }
                                    else if (optionalField.name.Equals("importe"))
                                    {
                                        // Reuses dbAmountJMAS, which the "JMAS" branch also sets.
                                        // The two branches cannot both run because producto holds
                                        // only one value.
                                        dbAmountJMAS = Convert.ToDouble(optionalField.value, Constants.cultureInfo);
                                    }
                                }

                                lblName.Text = strName;
                                lblAddress.Text = strAdress;
                                lblAmountJMAS.Text = Dictionary.LABEL_ADEUDO_VALUE + ": " + dbAmountJMAS.ToString("c", Constants.cultureInfo);
                                etyAmount.Text = dbAmountJMAS.ToString("0.00", Constants.cultureInfo);
                                etyAmount.IsEnabled = false;
                                UserConf.newSaleServices.dbSubTotal = dbAmountJMAS;
                                UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal;

                                if (dbAmountJMAS.Equals(0))
                                {
                                    await dialogService.ShowAlertPopup(
                                        Dictionary.LABEL_SERVICES_ERROR_REFERENCE_NOT_AMOUNT_VALUE,
                                        Dictionary.LABEL_ERROR_VALUE,
                                        "Error");
                                    swClean = true;
                                }
                                else
                                {
                                    etyReference.IsEnabled = false;
                                    etyAmount.IsEnabled = false;
                                    etyDV.IsEnabled = false;
                                    imgAmount.Source = "alertas_monto_parcial.png";

                                    var tapGestureRecognizer = new TapGestureRecognizer();
                                    tapGestureRecognizer.Tapped += btnImporte_Clicked;
                                    imgAmount.GestureRecognizers.Add(tapGestureRecognizer);
                                    lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                                    lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                    slTotals.IsVisible = true;
                                    btnSend.IsVisible = true;
                                    btnNext.IsVisible = false;
                                }
                            }

                            // ClearControls runs after whichever branch asked for it. Returning
                            // here skips nothing else, because the rest of the success path sits
                            // in the other else-if branches.
                            if (swClean)
                            {
                                ClearControls();
                                return;
                            }
                        }
                        else if (UserConf.ServicesShowData.Applicative_Value.Contains(etyBrandCode.Text))
                        {
                            slJMASInfo.IsVisible = true;
                            string strData = string.Empty;
                            foreach (OptionalFields optionalField in UserConf.newSaleServices.optionalFields)
                            {
                                // The configuration is parsed as ';'-separated entries of the form
                                // "productCode:field1,field2". For example,
                                // "P1:nombre,saldo;P2:ref" gives ["nombre", "saldo"] for product
                                // code P1. It is parsed again for each optional field.
                                string[] strCampos = UserConf.ServicesShowData.Applicative_Value.Split(';').Where(x => x.StartsWith(UserConf.newSaleServices.strProductCode + ":")).FirstOrDefault().ToString().Split(':')[1].ToString().Split(',');
                                foreach (string strKey in strCampos)
                                {
                                    if (!string.IsNullOrEmpty(strKey) && optionalField.name.ToString().Equals(strKey))
                                    {
                                        // Each optional field that matches a configured key is
                                        // appended, as "key:\nvalue".
                                        strData += (strData.Length > 0 ? "\n" : string.Empty) + strKey + ":\n" + optionalField.value;
                                    }
                                }
                            }
                            lblName.Text = strData;
                            lblAddress.Text = string.Empty;
                            lblAmountJMAS.Text = string.Empty;
                            lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                            lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                            slTotals.IsVisible = true;
                            btnSend.IsVisible = true;
                            btnNext.IsVisible = false;
                            etyReference.IsEnabled = false;
                            etyAmount.IsEnabled = false;
                            etyDV.IsEnabled = false;
                        }
                        else if (UserConf.newSaleServices.payList.Count > 0)
                        {
                            slOriflameInfo.IsVisible = true;
                            btnSend.IsVisible = true;
                            btnNext.IsVisible = false;
                            etyReference.IsEnabled = false;
                            etyAmount.IsEnabled = false;
                        }
                        else
                        {
                            // For all other billers the totals are shown and the fields locked.
                            // btnSend_Clicked is then called directly with the same arguments, so
                            // the sale moves on without the agent tapping Send.
                            lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                            lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                            slTotals.IsVisible = true;
                            btnSend.IsVisible = true;
                            btnNext.IsVisible = false;
                            etyReference.IsEnabled = false;
                            etyAmount.IsEnabled = false;
                            etyDV.IsEnabled = false;
                            btnSend_Clicked(sender, e);
                        }
                    }
                    else
                    {
                        // Only the text before the first '|' is shown, styled as information. A
                        // message without '|' is shown as an error.
                        if (strInfo.Contains('|'))
                        {
                            string[] strValues = strInfo.Split('|');
                            string Message = strValues[0].ToString();
                            string URL = strValues[1].ToString();

                            await dialogService.ShowAlertPopup(
                                Message,
                                Dictionary.LABEL_INFO_VALUE,
                                "Info");
                        }
                        else
                        {
                            await dialogService.ShowAlertPopup(
                                strInfo,
                                Dictionary.LABEL_ERROR_VALUE,
                                "Error");
                        }
                    }


                }
                catch (Exception x)
                {
                    // Any exception from parsing, missing data or the API call ends here with one
                    // generic next-step error, and the form keeps whatever state it had reached.
                    await dialogService.ShowAlertPopup(
                        Dictionary.LABEL_SERVICES_ERROR_NEXT_STEP_VALUE,
                        Dictionary.LABEL_ERROR_VALUE,
                        "Error");
                }
                finally
                {
                    // Runs on every exit: it restores the clear icon, drops the busy indicator and
                    // releases the reentrancy flag so the next tap can run.
                    btnClear.IconImageSource = "alertas_borrar.png";
                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }
    

        /*
        * Drives the bill-payment screen. Picking a provider from the list or the separate popup writes
        * its brand code, spt id and fee into hidden entries, and the amount prompt checks the entered
        * amount against the sale's optional fields and stores subtotal and total in the shared
        * UserConf.newSaleServices. Send checks the live balance, asks for confirmation, submits the sale
        * and shows a receipt or an error, then resets the form. Which of the brand list, more-services
        * list and sale form is visible, and whether Next or Send shows, is the screen's state that the
        * back button reads. The popup, scan and send handlers share the static Constants.OPEN_PAGE flag
        * so only one of them runs at a time.
        */
        // Click
        private async void btnSend_Clicked(object sender, EventArgs e)
        {
            // A second tap while a sale is in progress returns at once because the flag is already
            // set; the finally block clears it and restores the clear icon however the sale ends.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    btnClear.IconImageSource = "icono_blanco.png";

                    IsBusy = true;

                    string strMensaje = string.Empty;

                    // A zero subtotal is refused and the form is cleared. If newSaleServices is
                    // null, as it is right after a provider is tapped, the null access is caught
                    // below and the generic send error is shown.
                    if (UserConf.newSaleServices.dbSubTotal > 0.00)
                    {
                        // dbAmount holds fee plus subtotal, as written in btnImporte_Clicked; e.g.
                        // fee 12.00 and subtotal 150.00 give a total of 162.00 that the balance
                        // must cover.
                        decimal dbTotal = Convert.ToDecimal(UserConf.newSaleServices.dbAmount, Constants.cultureInfo);

                        if (UserConf.NewClientInfo.Client_Info.Client_Type != null)
                        {
                            // Only clients whose type text is exactly "Credit" skip the balance
                            // check; every other known type, and a missing type in the outer else,
                            // must have a current balance at least equal to the total.
                            if (!UserConf.NewClientInfo.Client_Info.Client_Type.ToString().Equals("Credit"))
                            {
                                //validamos que su saldo no exceda o sobrepase a el limite asignado 

                                decimal dbActualBalance = await GetCurrentBalance(false); //verificamos el balance en el momento.

                                // Worked case: total 162.00 against a live balance of 160.00
                                // fails, so the description for code "05" and the balance as
                                // currency are shown and nothing is sent; a balance of exactly
                                // 162.00 passes because the test is inclusive.
                                if (dbActualBalance >= dbTotal)
                                {

                                    // The total line is added to the confirmation only when the
                                    // amount grid is visible, that is for variable-amount
                                    // providers; fixed-amount providers have the grid hidden in
                                    // listView_ItemTapped.
                                    if (gdAmount.IsVisible)
                                    {
                                        strMensaje = '\n' + lblTotal.Text;
                                    }

                                    await ContinueSale(dbTotal, strMensaje, sender, e);
                                }
                                else
                                {
                                    //mandamos mensaje de error que no puede realizar mas ventas, debido a que excedio su limite de saldo y representa un error de transacción.
                                    string strValue = apiService.GetCodeDescription("05"); //obtenemos el usuario no tiene suficientes fondos
                                    await dialogService.ShowAlertPopup(strValue + "\n" +
                                                                       Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + dbActualBalance.ToString("c", Constants.cultureInfo), Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                                }

                            }
                            else
                            {
                                //permitimos realizar la transaccion normalmente.
                                if (gdAmount.IsVisible)
                                {
                                    strMensaje = '\n' + lblTotal.Text;
                                }

                                await ContinueSale(dbTotal, strMensaje, sender, e);
                            }

                        }
                        else
                        {
                            //sino tenemos el tipo de cliente 
                            decimal dbActualBalance = await GetCurrentBalance(false); //verificamos el balance en el momento.

                            // Same inclusive balance rule as the non-credit branch, applied when
                            // the client type is not known.
                            if (dbActualBalance >= dbTotal)
                            {

                                if (gdAmount.IsVisible)
                                {
                                    strMensaje = '\n' + lblTotal.Text;
                                }
                                await ContinueSale(dbTotal, strMensaje, sender, e);
                            }
                            else
                            {
                                //mandamos mensaje de error que no puede realizar mas ventas, debido a que excedio su limite de saldo y representa un error de transacción.
                                string strValue = apiService.GetCodeDescription("05"); //obtenemos el usuario no tiene suficientes fondos
                                await dialogService.ShowAlertPopup(strValue + "\n" +
                                                                   Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + dbActualBalance.ToString("c", Constants.cultureInfo), Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                            }
                        }
                    }
                    else
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        btnClear_Clicked(sender, e);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the balance query, the confirmation, the sale call or the
                    // receipt ends here in one generic send error.
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_SEND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    btnClear.IconImageSource = "alertas_borrar.png";

                    IsBusy = false;
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Shows the confirmation and, only on yes, submits the sale through
        /// apiService.SaleServices, which is called with no arguments, then resets the form and
        /// shows either an error or a receipt.
        /// </summary>
        private async Task ContinueSale(decimal dbTotal, string strMensaje, object sender, EventArgs e)
        {
            var question = await apiService.StringFormatQuestion(string.Format(Dictionary.LABEL_QUESTION_SERVICES_SEND_VALUE,
                                                                 etyBrandText.Text,
                                                                 etyReference.Text,
                                                                 Convert.ToDouble(etyAmount.Text, Constants.cultureInfo).ToString("c", Constants.cultureInfo)));

            // The commission label text follows the question, then the total line for variable
            // amounts.
            if (await dialogService.ShowQuestionPopup(question + "\n" +
                                                      lblComision.Text + strMensaje,
                                                      Dictionary.LABEL_QUESTION_VALUE,
                                                      Dictionary.LABEL_BUTTON_YES_VALUE,
                                                      Dictionary.LABEL_BUTTON_NO_VALUE))
            {

                TransactionResponse trsResponse = await apiService.SaleServices();

                // The form is reset as soon as a response arrives, whatever its code.
                // ClearControls is async void, so it is not awaited and its balance refresh
                // carries on while the result popup is shown.
                ClearControls();

                string title = apiService.GetCodeDescription(trsResponse.responseCode);

                // The outcome is judged by text: a response code whose description contains
                // "Error" is treated as a failed transaction, anything else as a success with a
                // receipt.
                if (title.ToString().Contains("Error"))
                {
                    await dialogService.ShowAlertPopup(title.ToString(), Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                }
                else
                {

                    // The folio line appears only when the provider returned a folio and the code
                    // is "00"; otherwise the receipt starts with an empty line, followed by the
                    // balance label text.
                    await dialogService.ShowTicketPopup((trsResponse.providerFolio != null &&
                                                        trsResponse.responseCode == "00" ?
                                                        Dictionary.LABEL_FOLIO_VALUE + ": " + trsResponse.providerFolio : "")
                                                        + '\n' + lblSaldo.Text, trsResponse.providerFolio, "SERVICES");
                }
            }
            else
            {
                // A declined confirmation clears the form through btnClear_Clicked instead of
                // leaving it for editing.
                btnClear_Clicked(sender, e);
            }
        }

        /// <summary>
        /// Fills the hidden entries from the tapped row's pipe-separated itemValue and resets the
        /// sale form for that provider. Example: "123|45|10" yields brand code 123, spt id 45 and
        /// fee 10. A value with fewer than three parts throws, and the catch shows the products
        /// error.
        /// </summary>
        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ListProducts item = e.Item as ListProducts;

                string[] arrValue = item.itemValue.Split('|');

                etyBrandCode.Text = arrValue[0].ToString();
                etySptId.Text = arrValue[1].ToString();
                etyFee.Text = arrValue[2].ToString();

                etyBrandText.Text = item.itemText;

                // Reference, DV and amount are cleared and the form goes back to its
                // pre-Next layout, with Next shown and Send hidden, so nothing from an earlier
                // provider carries over.
                etyReference.Text = string.Empty;
                etyDV.Text = string.Empty;
                etyAmount.Text = string.Empty;
                slTotals.IsVisible = false;
                btnSend.IsVisible = false;
                btnNext.IsVisible = true;
                slJMASInfo.IsVisible = false;
                slOriflameInfo.IsVisible = false;
                slAccountOriflame.IsVisible = true;
                etyAmount.IsEnabled = true;
                etyReference.IsEnabled = true;
                etyDV.IsEnabled = true;
                gdReference.IsVisible = true;

                btnClear.IconImageSource = "alertas_borrar.png";

                imgAmount.Source = "icono_blanco.png";
                imgAmount.GestureRecognizers.Clear();

                // The sale built for an earlier provider is discarded; btnSend_Clicked and
                // btnImporte_Clicked both read this object.
                UserConf.newSaleServices = null;

                //obtenemos la imagen de por default y en caso de no existir mostrara un texto
                if (DependencyService.Get<IImageChecker>().DoesImageExist("logo_" + etyBrandCode.Text + "_SERVICES.png"))
                {
                    // A bundled logo named after the brand code is preferred; the else branch
                    // falls back to downloaded bytes stored under the same name in
                    // UserConf.ProductsImages, and if neither exists the provider name is shown as
                    // text.
                    imgService.Source = "logo_" + etyBrandCode.Text + "_SERVICES.png";
                    imgService.IsVisible = true;
                    lblService.IsVisible = false;
                }
                else
                {
                    bool swError = false;

                    ProductsImages productImage = UserConf.ProductsImages.Where(z => z.name.Equals("logo_" + etyBrandCode.Text + "_SERVICES.png")).FirstOrDefault();

                    if (productImage != null)
                    {
                        if (productImage.Source != null)
                        {
                            // The lambda hands back a new stream over the stored bytes whenever
                            // the image source asks for it.
                            imgService.Source = ImageSource.FromStream(() =>
                            {
                                return new MemoryStream(productImage.Source);
                            });
                            imgService.IsVisible = true;
                            lblService.IsVisible = false;
                        }
                        else
                        {
                            swError = true;
                        }
                    }
                    else
                    {
                        swError = true;
                    }

                    // swError covers both a missing entry and an entry without bytes; either way
                    // the provider name replaces the logo.
                    if (swError)
                    {
                        imgService.IsVisible = false;
                        lblService.IsVisible = true;
                        lblService.Text = etyBrandText.Text;
                    }
                }

                //validaciones especiales además de la validación de monto variable
                //Oriflame 
                if (etyBrandText.Text.ToString().ToLower().Equals("oriflame"))
                {
                    // The amount grid is hidden for the brand named "oriflame" in any letter case
                    // and for brand codes found in the fixed-amount parameter value; all other
                    // providers show it and take a variable amount.
                    gdAmount.IsVisible = false;
                }//validación por lista de monto fijo.
                else if (UserConf.ServicesFixedProviderAmount.Applicative_Value.Contains(etyBrandCode.Text))
                {
                    gdAmount.IsVisible = false;
                }
                else
                {
                    gdAmount.IsVisible = true;
                }

                //comprobando que formato de telcel puede distribuir, en base a lista parametrizable, añadido oriflame.
                if (UserConf.Products_Keyboard_Default.Applicative_Value.Contains(etyBrandCode.Text.ToString()))
                {
                    // Brand codes found in the keyboard parameter get a full keyboard for the
                    // reference, all others a numeric one.
                    etyReference.Keyboard = Keyboard.Default;
                }
                else
                {
                    etyReference.Keyboard = Keyboard.Numeric;
                }

                if (etyBPData.Text.Contains(arrValue[0].ToString()))
                {
                    slDV.IsVisible = true;
                }
                else
                {
                    slDV.IsVisible = false;
                }

                // Switches from the brand list to the sale form and makes sure the back button
                // shows, so btnAtras_Clicked can return.
                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                slMore.IsVisible = false;

                if (!btnAtras.IsVisible)
                {
                    btnAtras.IsVisible = true;
                }
            }
            catch (Exception)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Lets the user pick from a separate popup that returns one pipe-separated selection, and
        /// reports whether it was applied. The field order differs from list rows: [0] brand code,
        /// [1] spt id, [2] fee, [3] display text, so "7|8|9|Name" sets text Name and fee 9. Returns
        /// false when the busy flag is already set, the popup is cancelled or any exception occurs;
        /// a result with fewer than four parts throws after the brand code is already written.
        /// </summary>
        private async Task<bool> EcogasItems()
        {
            bool swRespuesta = false;

            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    string strResult = await dialogService.ShowEcogasPopup(strListProducts);

                    if (!string.IsNullOrEmpty(strResult))
                    {
                        string[] arrResult = strResult.Split('|');
                        etyBrandCode.Text = arrResult[0].ToString();
                        etyBrandText.Text = arrResult[3].ToString();
                        etySptId.Text = arrResult[1].ToString();
                        etyFee.Text = arrResult[2].ToString();

                        swRespuesta = true;
                    }
                }
                catch (Exception) { }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }

            return swRespuesta;
        }

        /// <summary>
        /// Prompts for the amount to pay and accepts it only if it is positive, not below a minimum
        /// in the sale's optional fields and not above the amount shown in lblAmountJMAS. On
        /// success it writes the subtotal, total = fee + subtotal and the total label into the
        /// shared sale. An empty prompt result does nothing; text that does not parse in
        /// Constants.cultureInfo, or a null sale, ends in the catch.
        /// </summary>
        private async void btnImporte_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    double dbImporte = 0;
                    double dbPagoMinimo = 0;
                    bool swContinue = true;
                    string strProduct = string.Empty;

                    string strValue = await dialogService.ShowPromptPopup(Dictionary.LABEL_PROMPT_AMOUNT_TITLE_VALUE,
                                                          string.Format(Dictionary.LABEL_PROMPT_AMOUNT_MESSAGE_VALUE, etyBrandText.Text),
                                                          "ServicesPage");

                    if (!string.IsNullOrEmpty(strValue))
                    {
                        dbImporte = Convert.ToDouble(strValue, Constants.cultureInfo);

                        if (dbImporte > 0.00)
                        {
                            // Fields are matched by substring of their name. Every field whose
                            // name contains "min" is checked, and dbPagoMinimo keeps the last one
                            // read, which is the value quoted in the minimum-amount error.
                            foreach (OptionalFields opt in UserConf.newSaleServices.optionalFields)
                            {
                                if (opt.name.Contains("min"))
                                {
                                    dbPagoMinimo = Convert.ToDouble(opt.value, Constants.cultureInfo);

                                    if (dbImporte < dbPagoMinimo)
                                    {
                                        swContinue = false;
                                    }
                                }

                                if (opt.name.Contains("producto"))
                                {
                                    strProduct = opt.value;
                                }
                            }

                            if (swContinue)
                            {
                                // The maximum is read back from the label text: each '$' becomes a
                                // space, the first eight characters are dropped, and the rest is
                                // trimmed and parsed. For a 15-character label, the 7 characters
                                // from index 8 are parsed.
                                double dbPagoTotalTwo = Convert.ToDouble(lblAmountJMAS.Text.Replace('$', ' ').Substring(8, lblAmountJMAS.Text.Length - 8).Trim(), Constants.cultureInfo);

                                if (dbImporte <= 0.00 || dbImporte > dbPagoTotalTwo)
                                {
                                    string strValue2 = Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_PROMPT_VALUE + dbPagoTotalTwo.ToString();
                                    await dialogService.ShowAlertPopup(strValue2, Dictionary.LABEL_ERROR_VALUE, "Error");
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strProduct))
                                    {
                                        // A product field equal to "JMAS" demands exactly the
                                        // amount shown, e.g. 250.00 against 250.00, and any lower
                                        // amount is refused; other products accept any amount up
                                        // to the maximum.
                                        if (strProduct.Equals("JMAS") && !dbImporte.Equals(dbPagoTotalTwo))
                                        {
                                            string strValue2 = string.Format(Dictionary.LABEL_SERVICES_ERROR_MINIMUM_AMOUNT_VALUE, etyReference.Text, Convert.ToDouble(etyAmount.Text, Constants.cultureInfo).ToString("c", Constants.cultureInfo));
                                            await dialogService.ShowAlertPopup(strValue2, Dictionary.LABEL_ERROR_VALUE, "Error");
                                        }
                                        else //si todo el monto es igual a la suma o es menor o igual a lo esperado, continuamos. 
                                        {
                                            etyAmount.Text = dbImporte.ToString("0.00", Constants.cultureInfo);
                                            UserConf.newSaleServices.dbSubTotal = dbImporte;
                                            // Example: fee 12.00 and amount 150.00 give dbAmount
                                            // 162.00, which btnSend_Clicked later checks against
                                            // the balance.
                                            UserConf.newSaleServices.dbAmount = (UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal);
                                            lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                        }
                                    }
                                    else
                                    {
                                        etyAmount.Text = dbImporte.ToString("0.00", Constants.cultureInfo);
                                        UserConf.newSaleServices.dbSubTotal = dbImporte;
                                        UserConf.newSaleServices.dbAmount = (UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal);
                                        lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                                    }
                                }
                            }
                            else
                            {
                                string strValue2 = string.Format(Dictionary.LABEL_SERVICES_ERROR_MINIMUM_AMOUNT_VALUE, etyReference.Text, dbPagoMinimo.ToString("c", Constants.cultureInfo));
                                await dialogService.ShowAlertPopup(strValue2, Dictionary.LABEL_ERROR_VALUE, "Error");
                            }
                        }
                        else
                        {
                            await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_ZERO_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        }
                    }
                }
                catch (Exception)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_AMOUNT_PROMPT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Scans a reference with the camera into etyReference. The scanner opens only if camera
        /// permission is already granted; otherwise nothing happens and the flag is cleared. A
        /// result is used only while the reference entry is enabled, and QR codes are refused with
        /// an error that also empties the reference. A failing camera, permission or scanner call
        /// shows the camera error, and the flag is cleared on every exit.
        /// </summary>
        private async void imgBarcode_Tapped(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                try
                {
                    await CrossMedia.Current.Initialize();

                    var status = await Permissions.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Camera);

                    if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        var scanner = new MobileBarcodeScanner();

                        var result = await scanner.Scan();

                        if (result != null && etyReference.IsEnabled)
                        {
                            if (result.BarcodeFormat != BarcodeFormat.QR_CODE)
                            {

                                string strData = "";

                                //Validamos que sea de Abono_Referenciado el producto
                                if (etyBrandCode.Text.Equals(Constants.PRODUCT_ABONO_REFERENCIADO))
                                {
                                    // For the product equal to Constants.PRODUCT_ABONO_REFERENCIADO,
                                    // only codes containing "$$$" are used, and the reference is the
                                    // 18 characters starting at index 7; any other code, or one too
                                    // short to hold them, leaves the reference empty.
                                    strData = result.Text.Contains("$$$") && result.Text.Length >= 25 ? result.Text.Substring(7, 18) : "";

                                }
                                else
                                {
                                    strData = result.Text;
                                }

                                etyReference.Text = strData;
                            }
                            else
                            {
                                etyReference.Text = string.Empty;
                                await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_CODE_QR_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_DEPOSITS_ERROR_CAMERA_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Shows the sample reference image named img_&lt;brand code&gt;_referencia.jpg under the
        /// brand name; the busy flag keeps a second tap from stacking another popup.
        /// </summary>
        private async void imgReference_Tapped(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                await dialogService.ShowImagePopup(etyBrandText.Text, "img_" + etyBrandCode.Text + "_referencia.jpg");

                Constants.OPEN_PAGE = false;
            }
        }

        /// <summary>
        /// Works out the current step from which sections and buttons are visible and moves one
        /// step back; the branches are tested in order and the first match wins. From the sale form
        /// before Next, the provider is cleared and the brand list returns; after Next,
        /// btnClear_Clicked takes over. From the more-services list the user goes back to the brand
        /// list when no provider is chosen, or to the sale form when one is.
        /// </summary>
        private void btnAtras_Clicked(object sender, EventArgs e)
        {
            if (slVenta.IsVisible && btnNext.IsVisible)
            {
                etyReference.Text = string.Empty;
                etyDV.Text = string.Empty;
                etyAmount.Text = string.Empty;

                // Clearing the hidden brand fields is what later tells the more-services branches
                // that no provider is selected.
                etyBrandCode.Text = string.Empty;
                etySptId.Text = string.Empty;
                etyFee.Text = string.Empty;
                etyBrandText.Text = string.Empty;

                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = true;
                slVenta.IsVisible = false;
                slMore.IsVisible = true;

                btnAtras.IsVisible = false;

                btnClear.IconImageSource = "icono_blanco.png";

                imgAmount.Source = "icono_blanco.png";
                imgAmount.GestureRecognizers.Clear();
            }
            else if (slVenta.IsVisible && btnSend.IsVisible)
            {
                btnClear_Clicked(sender, e);
            }
            else if (slMoreServices.IsVisible && btnNext.IsVisible && String.IsNullOrEmpty(etyBrandCode.Text))
            {
                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = true;
                slVenta.IsVisible = false;
                slMore.IsVisible = true;

                btnAtras.IsVisible = false;

                imgAmount.Source = "icono_blanco.png";
                imgAmount.GestureRecognizers.Clear();
            }
            else if (slMoreServices.IsVisible && btnSend.IsVisible && !String.IsNullOrEmpty(etyBrandCode.Text))
            {
                // The Send and Next variants of leaving the more-services list lead to the same
                // sale-form layout; they differ only in which button the form still shows.
                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                slMore.IsVisible = false;

                btnAtras.IsVisible = true;

                btnClear.IconImageSource = "alertas_borrar.png";
            }
            else if (slMoreServices.IsVisible && btnNext.IsVisible && !String.IsNullOrEmpty(etyBrandCode.Text))
            {
                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                slMore.IsVisible = false;

                btnAtras.IsVisible = true;

                btnClear.IconImageSource = "alertas_borrar.png";
            }
        }

        /// <summary>
        /// Filters the products by case-insensitive substring of their display text; an empty
        /// search matches every item. Where is deferred, so the filter runs when the list view
        /// enumerates its source.
        /// </summary>
        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyboard = etSearch.Text.ToLower();

            listView.ItemsSource = ListProducts.Where(x => x.itemText.ToLower().Contains(keyboard));
        }

        private void slMore_Clicked(object sender, EventArgs e)
        {
            slMoreServices.IsVisible = true;
            slBrandSelect.IsVisible = false;
            slVenta.IsVisible = false;
            slMore.IsVisible = false;

            btnAtras.IsVisible = true;
            // Emptying the search text fires etSearch_TextChanged when it held text, so the list
            // opens unfiltered.
            etSearch.Text = string.Empty;

            btnClear.IconImageSource = "icono_blanco.png";
        }

        /// <summary>
        /// Returns the screen to the brand list with every entry, visibility and the shared sale
        /// object reset, then refreshes the balance. Being async void, it lets callers such as
        /// ContinueSale continue before that refresh completes.
        /// </summary>
        private async void ClearControls()
        {
            etyReference.Text = string.Empty;

            slVenta.IsVisible = false;
            slBrandSelect.IsVisible = true;
            slMoreServices.IsVisible = false;
            slMore.IsVisible = true;

            btnAtras.IsVisible = false;

            etyDV.Text = string.Empty;
            etyAmount.Text = string.Empty;

            etyBrandCode.Text = string.Empty;
            etyBrandText.Text = string.Empty;
            etySptId.Text = string.Empty;
            etyFee.Text = string.Empty;

            slTotals.IsVisible = false;
            btnSend.IsVisible = false;
            btnNext.IsVisible = true;

            slJMASInfo.IsVisible = false;

            slOriflameInfo.IsVisible = false;
            slAccountOriflame.IsVisible = true;
            etyAmount.IsEnabled = true;

            etyReference.IsEnabled = true;
            etyDV.IsEnabled = true;

            // With the sale nulled, a later send or amount prompt cannot read it until a new sale
            // object is set, and btnSend_Clicked and btnImporte_Clicked turn that into their error
            // messages.
            UserConf.newSaleServices = null;

            imgAmount.Source = "icono_blanco.png";
            imgAmount.GestureRecognizers.Clear();

            btnClear.IconImageSource = "icono_blanco.png";

            await GetCurrentBalance(true);
        }

        /// <summary>
        /// Enter on the reference moves focus to the first field still needed: the amount if
        /// visible, enabled and empty, then the DV under the same rules. Only when neither applies
        /// and a reference is present does it advance, by calling btnNext_Clicked with null sender
        /// and arguments.
        /// </summary>
        private void etyReference_Completed(object sender, EventArgs e)
        {
            if (gdAmount.IsVisible && etyAmount.IsEnabled && string.IsNullOrEmpty(etyAmount.Text))
            {
                etyAmount.Focus();
            }
            else if (slDV.IsVisible && etyDV.IsEnabled && string.IsNullOrEmpty(etyDV.Text))
            {
                etyDV.Focus();
            }
            else
            {
                if (!string.IsNullOrEmpty(etyReference.Text))
                {
                    btnNext_Clicked(null, null);
                }
            }
        }
    

        /*
        * Runs the bill-payment entry screen's input handling: it filters what the clerk types into the
        * reference, check-digit and amount fields, steps focus to the next empty field, and works out
        * commission and total from the shared UserConf.newSaleServices sale. The amount handlers and the
        * catalogue-order picker both write dbSubTotal and dbAmount on that shared sale and refresh the
        * commission and total labels. Constants.OPEN_PAGE works as a shared guard, so the order popup and
        * the leave-screen question cannot open while another dialog is showing. btnClear_Clicked discards
        * the sale and rebuilds field visibility from the selected brand.
        */
        private void etyAmount_Completed(object sender, EventArgs e)
        {
            // Pressing Enter on the amount first sends focus back to any required field still
            // empty, reference before check digit. Only when both are filled does it fire
            // whichever of Next or Send is currently showing.
            if (etyReference.IsEnabled && string.IsNullOrEmpty(etyReference.Text))
            {
                etyReference.Focus();
                return;
            }

            // The check digit is required only while its row is visible and editable.
            if (slDV.IsVisible && etyDV.IsEnabled && string.IsNullOrEmpty(etyDV.Text))
            {
                etyDV.Focus();
                return;
            }

            if (!string.IsNullOrEmpty(etyAmount.Text) && btnNext.IsVisible)
            {
                btnNext_Clicked(null, null);
            }
            else if (!string.IsNullOrEmpty(etyAmount.Text) && btnSend.IsVisible)
            {
                btnSend_Clicked(null, null);
            }
        }

        private void etyAmount_Unfocused(object sender, FocusEventArgs e)
        {
            // An empty amount, one that does not parse (such as a lone ".") or the literal "0.00"
            // stays at zero, so the text and the totals are left unchanged.
            double douAmount = 0;

            if (!string.IsNullOrEmpty(etyAmount.Text) && !etyAmount.Text.Equals("0.00"))
            {
                double.TryParse(etyAmount.Text, NumberStyles.Float | NumberStyles.AllowThousands, Constants.cultureInfo, out douAmount);
            }

            if (douAmount > 0)
            {
                // Normalises the amount to two decimals, for example "150" becomes "150.00".
                etyAmount.Text = douAmount.ToString("0.00", Constants.cultureInfo);

                if (UserConf.newSaleServices != null)
                {
                    UserConf.newSaleServices.dbSubTotal = douAmount;
                    // Total is the commission plus the amount. With dbFee 10 and an entry of 150,
                    // dbAmount becomes 160.
                    UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbFee + UserConf.newSaleServices.dbSubTotal;

                    lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                    lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);
                }
            }
        }

        private void etyDV_Completed(object sender, EventArgs e)
        {
            // Mirrors etyAmount_Completed, but it only triggers Next, never Send.
            if (etyReference.IsEnabled && string.IsNullOrEmpty(etyReference.Text))
            {
                etyReference.Focus();
                return;
            }

            // The amount is required only when its grid is shown; fixed-amount providers hide it.
            if (gdAmount.IsVisible && etyAmount.IsEnabled && string.IsNullOrEmpty(etyAmount.Text))
            {
                etyAmount.Focus();
                return;
            }

            if (!string.IsNullOrEmpty(etyDV.Text))
            {
                btnNext_Clicked(null, null);
            }
        }

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            // Unlocks and empties all inputs and drops the current sale, so the next lookup starts
            // from scratch.
            etyReference.Text = string.Empty;

            etyReference.IsEnabled = true;
            etyDV.IsEnabled = true;
            etyDV.Text = string.Empty;
            etyAmount.Text = string.Empty;

            slTotals.IsVisible = false;
            btnSend.IsVisible = false;
            btnNext.IsVisible = true;

            slJMASInfo.IsVisible = false;

            slOriflameInfo.IsVisible = false;

            etyAmount.IsEnabled = true;

            UserConf.newSaleServices = null;

            // Restores the layout for the current brand. Oriflame shows its account picker,
            // fixed-amount providers hide the amount grid, and every other brand shows it.
            if (etyBrandText.Text.ToString().ToLower().Equals("oriflame"))
            {
                slDataOriflame.IsVisible = false;
                slAccountOriflame.IsVisible = true;
            }
            else if (UserConf.ServicesFixedProviderAmount.Applicative_Value.Contains(etyBrandCode.Text))
            {
                gdAmount.IsVisible = false;
            }
            else
                gdAmount.IsVisible = true;

            // The check-digit row appears only for brands whose code appears in etyBPData's text.
            if (etyBPData.Text.Contains(etyBrandCode.Text))
                slDV.IsVisible = true;
            else
                slDV.IsVisible = false;

        }

        private void etyReference_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Brands not listed in Products_Keyboard_Default keep digits only in the reference;
            // listed brands also keep ASCII letters.
            if (!UserConf.Products_Keyboard_Default.Applicative_Value.Contains(etyBrandCode.Text.ToString()))
            {
                if (!Regex.IsMatch(etyReference.Text, UserConf.Regex_Only_Numbers.Applicative_Value, RegexOptions.CultureInvariant))
                    etyReference.Text = Regex.Replace(etyReference.Text, "[^0-9]", string.Empty);
            }
            else if (!Regex.IsMatch(etyReference.Text, UserConf.Regex_Only_Numbers_And_Letters.Applicative_Value, RegexOptions.CultureInvariant))
                {
                etyReference.Text = Regex.Replace(etyReference.Text, "[^a-zA-Z0-9]", string.Empty);
            }
            
        }

        private void etyDV_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Regex.IsMatch(etyDV.Text, @"^[0-9]+$", RegexOptions.CultureInvariant))
                etyDV.Text = Regex.Replace(etyDV.Text, "[^0-9]", string.Empty);
        }

        private void etyAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Removes every character other than digits and the decimal point before the length
            // limits are checked.
            if (!Regex.IsMatch(etyAmount.Text, @"^?\d\d\d+$", RegexOptions.CultureInvariant))
                etyAmount.Text = Regex.Replace(etyAmount.Text, @"[^0-9.]", string.Empty);

            if (etyAmount.Text.Contains('.'))
            {
                // Only the first two dot-separated pieces are rebuilt into the amount.
                string[] strValues = etyAmount.Text.Split('.');
                string subEntero, subDecimal;

                subEntero = strValues[0];
                subDecimal = strValues[1];

                // Each pass drops a single trailing character: an integer part longer than five
                // and a decimal part longer than two. For example, "123456.789" becomes
                // "12345.78".
                if (subEntero.Length > 5)
                    subEntero = subEntero.Substring(0, subEntero.Length - 1);

                if (subDecimal.Length > 2)
                    subDecimal = subDecimal.Substring(0, subDecimal.Length - 1);

                etyAmount.Text = subEntero + "." + subDecimal;
            }
            else
            {
                // Without a decimal point the amount is capped in the same way at five characters.
                if (!string.IsNullOrEmpty(etyAmount.Text) && etyAmount.Text.Length > 5)
                {
                    etyAmount.Text = etyAmount.Text.Substring(0, etyAmount.Text.Length - 1);
                }
            }
        }


        private async void etyOriflameAccount_Tapped(object sender, EventArgs e)
        {
            // The flag blocks a second tap, or the back-button question, while the popup is open;
            // finally clears it again even when an error occurs.
            if (Constants.OPEN_PAGE == false)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // Offers the sale's pending orders as a list. A null result means nothing was
                    // picked and the screen stays as it is.
                    var ListSelected = await dialogService.ShowListViewPopup(JsonConvert.SerializeObject(UserConf.newSaleServices.payList), "OriflameItems", etyBrandText.Text, false);

                    if (ListSelected != null)
                    {
                        ListAccountsOriflame objList = (ListAccountsOriflame)ListSelected;
                        // The chosen item's value is read as order, amount and date separated by
                        // '|'. Fewer pieces or an amount that does not parse ends up in the catch
                        // and shows the alert.
                        string[] strValues = objList.itemValue.Split('|');

                        etyAmount.Text = strValues[1];
                        lblAccountOriflame.Text = strValues[0];
                        lblDateOriflame.Text = strValues[2];

                        lblAmountOriflame.Text = Convert.ToDouble(strValues[1], Constants.cultureInfo).ToString("c", Constants.cultureInfo);

                        slDataOriflame.IsVisible = true;
                        slAccountOriflame.IsVisible = false;

                        UserConf.newSaleServices.dbSubTotal = Convert.ToDouble(strValues[1], Constants.cultureInfo);
                        UserConf.newSaleServices.dbAmount = UserConf.newSaleServices.dbSubTotal + UserConf.newSaleServices.dbFee;

                        // Stores the pending orders matching the chosen order as JSON with escaped
                        // quotes. Each selection appends another vAdicionales entry to
                        // optionalFields.
                        var vAdicionales = JsonConvert.SerializeObject(UserConf.newSaleServices.payList.Where(x => x.pedido.Equals(strValues[0]))).Replace("\"", "\\\"");

                        var Opt = new OptionalFields();
                        Opt.name = "vAdicionales";
                        Opt.value = vAdicionales;
                        UserConf.newSaleServices.optionalFields.Add(Opt);

                        lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + UserConf.newSaleServices.dbFee.ToString("c", Constants.cultureInfo);
                        lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + UserConf.newSaleServices.dbAmount.ToString("c", Constants.cultureInfo);

                        slTotals.IsVisible = true;

                    }
                }
                catch (Exception)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_SELECT_AMOUNT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // While another dialog holds OPEN_PAGE, the back press is swallowed with no prompt.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The page is left only when the clerk answers yes to the question popup.
                    if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }
            // Returning true always cancels the platform's own back navigation, so leaving happens
            // only through the Navigate call above.
            return true;
        }
    

        /*
        * Builds the row template for the services list: each row is a label bound to the item's
        * "itemText" inside a padded stack layout wrapped in a ViewCell.
        */
        #region Templates
        /// <summary>
        /// Plantilla visual de cada renglón de la lista de servicios
        /// </summary>
        DataTemplate CreateServiceItemTemplate()
        {
            // The factory runs once for each row created, so every row gets its own label and
            // layout.
            return new DataTemplate(() =>
            {
                //texto del servicio centrado verticalmente
                var lblItem = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // The binding resolves against each row's list item, so items need an itemText
                // property.
                lblItem.SetBinding(Label.TextProperty, "itemText");

                // Padding is left, top, right, bottom: 20 at the sides, 10 above and below.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(20, 10, 20, 10),
                        Children = { lblItem }
                    }
                };
            });
        }
        #endregion
    }
}
