/*
 * Runs the toll-tag top-up sale in one page that switches between two views: a grid of network
 * logos and a sale form. The constructor loads the product list once, keeps its raw JSON, and
 * builds one tappable frame for each configured priority network. Tapping a frame copies its code,
 * product and brand into hidden entries, and those entries hold the form's state. Choosing an
 * amount reads the kept list again to fill the amount, fee and total entries. Sending reads those
 * entries back, checks the balance unless the client type is "Credit", asks for confirmation and
 * posts the sale. The shared flag Constants.OPEN_PAGE keeps popups and sends from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.OtherServices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedesPeajePage : ContentPage
    {
        NavigationService navigationService;
        ApiService apiService;
        DialogService dialogService;
        string strData;
        /// <summary>
        /// Holds the raw product JSON from the last load. The amount picker is fed this same
        /// string, so it must be filled before an amount can be chosen.
        /// </summary>
        string strListProducts;

        #region Constructor

        /// <summary>
        /// Constructor for the Page.
        /// </summary>
        public RedesPeajePage(string strDataRedesPeaje)
        {
            InitializeComponent();
            // Binding to the page itself lets the busy overlay in the markup follow the page's
            // IsBusy property.
            BindingContext = this;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

            strData = strDataRedesPeaje;
            
            // Both tasks are started without blocking the constructor, so the brand grid and the
            // localized texts are set as they complete.
            _ = FillProductBrands();
            _ = InitializeControls();
        }
        #endregion

        #region Events

        #region Page Events

        /// <summary>
        /// When the page is loaded.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The toolbar button shows a blank icon on the brand grid and an erase icon on the
            // sale form, which is where clearing has an effect.
            if (slBrandSelect.IsVisible)
            {
                btnClear.IconImageSource = "icono_blanco.png";
            }
            else
            {
                btnClear.IconImageSource = "alertas_borrar.png";
            }
        }

        /// <summary>
        /// When the page is exits.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Records the screen to treat as current once this page is left.
            Constants.ACTUAL_PAGE = "OtherServicesPage";
        }

        #endregion

        /// <summary>
        /// Initializes the visual controls.
        /// </summary>
        private async Task InitializeControls()
        {
            // Replaces the markup's placeholder texts with values from Dictionary.
            lblOtherServices.Text = Dictionary.LABEL_REDES_PEAJE_VALUE;
            btnAtras.Text = Dictionary.LABEL_BUTTON_BACK_VALUE;
            lblServicesNo.Text = Dictionary.LABEL_NO_SERVICES_VALUE;
            btnSend.Text = Dictionary.LABEL_REDES_PEAJE_BUTTON_SEND_VALUE;

            etyTag.Placeholder = Dictionary.LABEL_REDES_PEAJE_TAG_VALUE;
            etyProductText.Placeholder = Dictionary.LABEL_REDES_PEAJE_AMOUNT_VALUE;
        }

        /// <summary>
        /// Fill the products brands.
        /// </summary>
        /// <returns>Only fill data.</returns>
        private async Task FillProductBrands()
        {
            try
            {
                
                // The grid is only built when it is empty, so repeated calls do not add duplicate
                // frames.
                if (gdCompanys.Children.Count == 0)
                {
                    // The request is limited to the toll-network sub-product type, and the full
                    // response is kept in strListProducts for the amount picker.
                    strListProducts = await apiService.GetProductsSaleType(new SubProductTypes[] { SubProductTypes.RedesDePeaje });

                    // A null or empty response shows the no-services message instead of the grid.
                    if (!string.IsNullOrEmpty(strListProducts))
                    {
                        lblNoServicios.IsVisible = false;
                        gdCompanys.IsVisible = true;
                        
                        // Each product record is read into an anonymous shape and sorted by
                        // productName. When several records share a product id, the first in that
                        // order supplies the frame.
                        var listProducts = JsonConvert.DeserializeAnonymousType(strListProducts, new[] { new { product = "", productName = "", fee = 0.0, value = "", code = "", brand = "" } }).ToList().OrderBy(s => s.productName);
                        // Priority entries are separated by ';' and each is split on ','. Its
                        // second part is matched against product, so the grid order follows this
                        // setting rather than the sort. An entry without a comma throws and ends
                        // in the error alert below.
                        var strPrioTags = UserConf.RedesPeajeMainProducts.Applicative_Value.Split(';');

                        var indexCol = 0;
                        var indexRow = 0;
                        
                        foreach (var prio in strPrioTags)
                        {
                            var strBrandPriority = prio.Split(',');
                            
                            var serviceBrand = listProducts.Where(w => w.product.Equals(strBrandPriority[1])).FirstOrDefault();

                            // Networks named in the setting that have no matching product are
                            // skipped and take no grid cell.
                            if (serviceBrand != null)
                            {
                                // The frame's AutomationId carries code, product and brand joined
                                // by '|', and OnButtonBrands splits it back in that order.
                                var frameBrandSelect = new Frame
                                {
                                    CornerRadius = 5,
                                    HasShadow = false,
                                    AutomationId = serviceBrand.code.ToString() + "|" + serviceBrand.product + "|" + serviceBrand.brand
                                };

                                frameBrandSelect.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                                frameBrandSelect.SetDynamicResource(Frame.BackgroundColorProperty, "FrameBackgroundColor");

                                // The logo file name is built from the product id, so product X
                                // gives logo_X_OTHER_SERVICES.png.
                                var imgBrand = new Image
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    Source = "logo_" + serviceBrand.product + "_OTHER_SERVICES.png",
                                    WidthRequest = 95,
                                    HeightRequest = 95
                                };

                                var gestureRecon = new TapGestureRecognizer();
                                gestureRecon.Tapped += OnButtonBrands;
                                frameBrandSelect.GestureRecognizers.Add(gestureRecon);
                                frameBrandSelect.Content = imgBrand;

                                gdCompanys.Children.Add(frameBrandSelect, indexCol, indexRow);

                                // Cells fill three columns from left to right, and after column 2
                                // the next frame starts a new row. Four matches therefore land at
                                // (0,0), (1,0), (2,0) and (0,1).
                                if (indexCol.Equals(2))
                                {
                                    indexCol = 0;
                                    indexRow++;
                                }
                                else
                                {
                                    indexCol++;
                                }
                            }
                        }
                    }
                    else
                    {
                        gdCompanys.IsVisible = false;
                        lblNoServicios.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure shows a generic alert. Frames added before the failure stay in the
                // grid, and a later call would not rebuild it because the grid is no longer empty.
                await dialogService.ShowAlertPopup(Dictionary.LABEL_REDES_PEAJE_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Event click when a brand product is selected.
        /// </summary>
        /// <param name="sender">gesture recognizer object.</param>
        /// <param name="e">Arguments event.</param>
        private async void OnButtonBrands(object sender, EventArgs e)
        {
            try
            {
                var objFrame = (Frame)sender;
                
                // Index 0 is the brand code, used to filter amounts and to build the receipt.
                // Index 1 is the product id for the logo. Index 2 is the brand name, stored in
                // lower case for messages and for the sale request.
                var strCodeProduct = objFrame.AutomationId.Split('|');
                // Prepara la página para el ingreso del monto a cargar.
                etyBrandCode.Text = strCodeProduct[0].ToString();
                imgService.Source = "logo_" + strCodeProduct[1] + "_OTHER_SERVICES.png";
                etyBrand.Text = strCodeProduct[2].ToString().ToLower();

                // Inputs left from a previous network are cleared, so the amount and fee of one
                // network cannot be sent under another.
                etyTag.Text = string.Empty;
                etyFee.Text = string.Empty;
                etyProductText.Text = string.Empty;
                etyProduct.Text = string.Empty;

                // Switches from the logo grid to the sale form. Totals stay hidden until an amount
                // with a fee is picked.
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                btnAtras.IsVisible = true;
                slTotals.IsVisible = false;

                btnClear.IconImageSource = "alertas_borrar.png";
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        /// <summary>
        /// Event click to select an product amount.
        /// </summary>
        /// <param name="sender">stack layout object.</param>
        /// <param name="e">Arguments event.</param>
        private async void stMonto_Tapped(object sender, EventArgs e)
        {
            // OPEN_PAGE is shared with the other handlers. While it is set, taps are ignored so
            // that only one popup or send runs at a time, and the finally block always releases
            // it.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    double dbSubTotal = 0.0;
                    double dbTotal = 0.0;
                    double dbFee = 0.0;
                    object objResultSelect;

                    // The picker receives the kept product JSON and the selected brand code. A
                    // null result means nothing was chosen, and the form is left unchanged.
                    objResultSelect = await dialogService.ShowListViewPopup(strListProducts, "RedesPeajePage", etyBrandCode.Text, false);

                    if (objResultSelect != null)
                    {
                        var data = (ListProducts)objResultSelect;
                        // The '$' is replaced by a space and trimmed. An item text of "$100" gives
                        // "100" for the raw amount and "100.00" for the visible field.
                        etyProduct.Text = data.itemText.Replace('$', ' ').Trim();
                        etyProductText.Text = Convert.ToDecimal(data.itemText.Replace('$', ' ').Trim(), Constants.cultureInfo).ToString("0.00", Constants.cultureInfo);

                        // The item value holds the product code and the fee, separated by '|'.
                        var strItemValue = data.itemValue.Split('|');

                        etyProductCode.Text = strItemValue[0].ToString();
                        etyFee.Text = strItemValue[1].ToString();

                        // With an amount of 100 and a fee of 7.5, dbTotal becomes 107.5 and the
                        // totals row is shown. With an empty fee, both dbFee and dbTotal stay 0.
                        if (!string.IsNullOrEmpty(strItemValue[1]))
                        {
                            // Cálculo de sub-total y fee.
                            dbSubTotal = Convert.ToDouble(etyProduct.Text, Constants.cultureInfo);
                            dbFee = Convert.ToDouble(etyFee.Text, Constants.cultureInfo);
                            dbTotal = dbSubTotal + dbFee;

                            // A zero fee hides the totals row, since commission and total would
                            // only repeat the amount.
                            if (dbFee > 0)
                            {
                                slTotals.IsVisible = true;
                            }
                            else
                            {
                                slTotals.IsVisible = false;
                            }
                        }

                        lblComision.Text = Dictionary.LABEL_COMMISSION_VALUE + ": " + dbFee.ToString("c", Constants.cultureInfo);
                        lblTotal.Text = Dictionary.LABEL_TOTAL_VALUE + ": " + dbTotal.ToString("c", Constants.cultureInfo);
                        // The total is kept as text in a hidden entry, written in the culture
                        // btnSend_Clicked parses it back with.
                        etyTotal.Text = dbTotal.ToString(Constants.cultureInfo);
                    }
                }
                catch (Exception ex)
                {
                    await dialogService.ShowAlertPopup(Dictionary.LABEL_REDES_PEAJE_ERROR_SELECT_AMOUNT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    Constants.OPEN_PAGE = false;
                }
            }
        }

        /// <summary>
        /// Event button to send an transaction.
        /// </summary>
        /// <param name="sender">stack layout object.</param>
        /// <param name="e">Arguments event.</param>
        private async void btnSend_Clicked(object sender, EventArgs e)
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // The tag is checked before the amount, and each failed check returns early.
                    // The finally block still resets the icon, the busy state and the flag.
                    if (string.IsNullOrEmpty(etyTag.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_REDES_PEAJE_ERROR_TAG_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    if (string.IsNullOrEmpty(etyProduct.Text))
                    {
                        await dialogService.ShowAlertPopup(Dictionary.LABEL_REDES_PEAJE_ERROR_AMOUNT_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
                        return;
                    }

                    // The blank icon and the busy overlay stay until the finally block restores
                    // them.
                    btnClear.IconImageSource = "icono_blanco.png";
                    IsBusy = true;

                    // All three values are parsed back from the hidden entries that stMonto_Tapped
                    // filled.
                    double dbSubTotal = Convert.ToDouble(etyProduct.Text, Constants.cultureInfo);
                    double dbFee = Convert.ToDouble(etyFee.Text, Constants.cultureInfo);
                    double dbTotal = Convert.ToDouble(etyTotal.Text, Constants.cultureInfo);

                    // Clients whose type is "Credit" sell without a balance check. Any other type,
                    // or no type at all, needs a freshly read balance at least equal to the total.
                    if (UserConf.NewClientInfo.Client_Info.Client_Type != null)
                    {
                        if (!UserConf.NewClientInfo.Client_Info.Client_Type.ToString().Equals("Credit"))
                        {
                            var dcmSaldo = await GetCurrentBalance(false);

                            if (dcmSaldo >= dbTotal)
                            {
                                await ContinueSale(dbSubTotal, dbFee, dbTotal);
                            }
                            else
                            {
                                // When the balance is short, the description for response code
                                // "05" is shown together with the balance that was read.
                                var strDescription = apiService.GetCodeDescription("05");

                                await dialogService.ShowAlertPopup(strDescription + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + dcmSaldo.ToString("c", Constants.cultureInfo), Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                            }
                        }
                        else
                        {
                            await ContinueSale(dbSubTotal, dbFee, dbTotal);
                        }
                    }
                    else
                    {
                        var dcmSaldo = await GetCurrentBalance(false);

                        if (dcmSaldo >= dbTotal)
                        {
                            await ContinueSale(dbSubTotal, dbFee, dbTotal);
                        }
                        else
                        {
                            var strDescription = apiService.GetCodeDescription("05");

                            await dialogService.ShowAlertPopup(strDescription + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + dcmSaldo.ToString("c", Constants.cultureInfo), Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the checks or the sale shows an error alert naming the
                    // brand in upper case.
                    await dialogService.ShowAlertPopup(string.Format(Dictionary.LABEL_REDES_PEAJE_ERROR_SEND_VALUE, etyBrand.Text.ToUpper().Trim()), Dictionary.LABEL_ERROR_VALUE, "Error");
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
        /// Continue with sale transaction.
        /// </summary>
        /// <param name="dbSubTotal">Sub-Total sale.</param>
        /// <param name="dbFee">Sale fee.</param>
        /// <param name="dbTotal">Total sale.</param>
        /// <returns>Only the operation.</returns>
        private async Task ContinueSale(double dbSubTotal, double dbFee, double dbTotal)
        {
            // The question text is formatted with brand, tag, amount, fee and total before the
            // user confirms.
            string strMsg = await apiService.StringFormatQuestion(string.Format(Dictionary.LABEL_REDES_PEAJE_QUESTION_VALUE, etyBrand.Text.ToUpper().Trim(),
                                                 etyTag.Text,
                                                 dbSubTotal.ToString("c", Constants.cultureInfo),
                                                 dbFee.ToString("c", Constants.cultureInfo),
                                                 dbTotal.ToString("c", Constants.cultureInfo)));

            var dialog = await dialogService.ShowQuestionPopup(strMsg, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

            // Only a yes answer sends the sale. A no answer leaves the form filled.
            if (dialog)
            {
                var objResult = await apiService.SaleRedesPeaje(etyTag.Text,
                                                   etyBrand.Text,
                                                   etyProductCode.Text,
                                                   dbSubTotal,
                                                   dbFee,
                                                   dbTotal);

                // The form is reset right after the request returns, whatever the response.
                // ClearControls leaves etyBrandCode untouched, so the receipt below still gets the
                // network's code.
                ClearControls();

                // The response code is turned into a description, and any description containing
                // "Error" is treated as a failed sale.
                string strResult = apiService.GetCodeDescription(objResult.responseCode);

                if (strResult.Contains("Error"))
                {
                    await dialogService.ShowAlertPopup(strResult, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
                }
                else
                {
                    // The folio line is added only when a folio exists and the code is "00", and
                    // the text of the balance label follows it.
                    await dialogService.ShowTicketPopup(((objResult.providerFolio != null && objResult.responseCode == "00") ? Dictionary.LABEL_FOLIO_VALUE + ": " + objResult.providerFolio : "") + "\n" + lblSaldo.Text, objResult.providerFolio, etyBrandCode.Text);
                }
            }
        }

        /// <summary>
        /// Event button to clean the controls.
        /// </summary>
        private async void ClearControls()
        {
            etyTag.Text = string.Empty;
            etyProduct.Text = string.Empty;
            etyProductText.Text = string.Empty;
            etyFee.Text = string.Empty;

            slVenta.IsVisible = false;
            slBrandSelect.IsVisible = true;
            slTotals.IsVisible = false;

            btnAtras.IsVisible = false;
            btnClear.IconImageSource = "icono_blanco.png";

            // Passing true refreshes lblSaldo, whose text is added to the receipt message.
            await GetCurrentBalance(true);
        }

        /// <summary>
        /// Get the current balance of the user.
        /// </summary>
        /// <param name="swActualiza">If true, updates on screen the current balance.</param>
        /// <returns>Current balance.</returns>
        private async Task<double> GetCurrentBalance(bool swActualiza = true)
        {
            // The balance starts at 0, so a failed request or an empty list returns 0, and any
            // positive total then fails the balance check.
            double dcmBalance = 0.0;

            try
            {
                var strSaldo = await apiService.GetCurrentBalance();
                var objCurrentBalanceRoot = JsonConvert.DeserializeObject<List<CurrentBalance>>(strSaldo);

                if (objCurrentBalanceRoot.Count > 0)
                {
                    // Each entry overwrites the balance, so with several entries the last one is
                    // returned and displayed.
                    foreach (var objResult in objCurrentBalanceRoot)
                    {
                        dcmBalance = Convert.ToDouble(objResult.Balance_Current, Constants.cultureInfo);

                        if (swActualiza)
                        {
                            // The label is only changed when swActualiza is true. The sale check
                            // passes false and uses the returned value alone.
                            lblSaldo.Text = Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + Convert.ToDecimal(objResult.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo); 
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are reported here and not thrown, so callers always get a number.
                await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }

            return dcmBalance;
        }

        /// <summary>
        ///  Event button to step back.
        /// </summary>
        /// <param name="sender">stack layout object.</param>
        /// <param name="e">Arguments event.</param>
        private void btnAtras_Clicked(object sender, EventArgs e)
        {
            // Unlike btnClear_Clicked, this also forgets the selected brand and goes back to the
            // logo grid.
            etyTag.Text = string.Empty;
            etyProduct.Text = string.Empty;
            etyProductText.Text = string.Empty;
            etyFee.Text = string.Empty;
            etyBrandCode.Text = string.Empty;
            etyBrand.Text = string.Empty;

            slVenta.IsVisible = false;
            slTotals.IsVisible = false;
            slBrandSelect.IsVisible = true;
            btnAtras.IsVisible = false;

            btnClear.IconImageSource = "icono_blanco.png";
        }

        /// <summary>
        /// Event button to clear fields.
        /// </summary>
        /// <param name="sender">stack layout object.</param>
        /// <param name="e">Arguments event.</param>
        private void btnClear_Clicked(object sender, EventArgs e)
        {
            // Clears only the typed and chosen values on the current view. The brand, the product
            // code and the hidden total keep their old text until a new amount is picked.
            etyTag.Text = string.Empty;
            etyProduct.Text = string.Empty;
            etyProductText.Text = string.Empty;
            etyFee.Text = string.Empty;

            slTotals.IsVisible = false;
        }

        /// <summary>
        /// The back button is pressed.
        /// </summary>
        /// <returns>Boolean.</returns>
        protected override bool OnBackButtonPressed()
        {
            // Always returns true, which stops the default back navigation. The question runs
            // later on the main thread and is skipped while another popup holds OPEN_PAGE.
            if (!Constants.OPEN_PAGE)
            {
                // The flag is set before the action is queued, so a second press is skipped too.
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Pregunta si desea cerrar la sesión.
                    var dialog = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);

                    // A yes answer navigates with an empty target and no parameter.
                    if (dialog)
                    {
                        // Cierra la aplicacion.
                        await navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }

        #endregion
    }
}
