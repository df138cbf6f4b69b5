/*
 * Runs a sale screen whose three panels share one grid row: provider tiles, a searchable product
 * list and a sale form, switched by toggling IsVisible. Products are fetched once as JSON; tiles
 * are built only for codes listed in UserConf.PinesMainProducts, while every product goes into the
 * search list, each carrying its name, value, fee and product code joined by '|'. Choosing a tile
 * or a list row copies those four parts into hidden entries, which btnSend_Clicked and
 * ContinueSale later read to validate input, check the balance unless the client type is "Credit",
 * ask for confirmation and submit. The static Constants.OPEN_PAGE flag is set while a send or a
 * back-button prompt runs, and a second one is ignored until it clears.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews.OtherServices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinesPage : ContentPage
    {
        private NavigationService navigationService;
        private ApiService apiService;
        private DialogService dialogService;
        private string strData;
        /// <summary>
        /// Raw JSON returned by the product request, kept on the instance after FillProductBrands
        /// parses it.
        /// </summary>
        private string strListProducts;
        /// <summary>
        /// Full product set behind listView. etSearch_TextChanged filters from this list each time
        /// rather than from the current ItemsSource, so deleting search text brings back items a
        /// narrower query had dropped.
        /// </summary>
        List<ListProducts> ListProducts = new List<ListProducts>();

        #region Métodos

        public PinesPage(string strDataPines)
        {
            InitializeComponent();

            // Binding to the page itself lets the busy overlay's IsVisible bindings follow the
            // page's own IsBusy property, which btnSend_Clicked toggles.
            BindingContext = this;

            this.apiService = new ApiService();

            //Initialize Object
            this.dialogService = new DialogService();

            this.navigationService = new NavigationService();

            this.strData = strDataPines;

            // Must start before ItemsSource is assigned below: FillProductBrands only fills
            // ListProducts while listView.ItemsSource is still null, so assigning first would
            // leave the search list empty.
            _ = this.FillProductBrands();

            this.listView.ItemsSource = this.ListProducts;
            _ = this.InitializeControls();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The toolbar clear item shows a blank icon while the tiles or the bottom bar are
            // showing and the erase icon on the sale form. Only the icon changes; the item stays
            // clickable either way.
            if (slBrandSelect.IsVisible == true || slMore.IsVisible == true)
            {
                this.btnClear.IconImageSource = "icono_blanco.png";
            }
            else
            {
                this.btnClear.IconImageSource = "alertas_borrar.png";
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Records a page name in the shared Constants.ACTUAL_PAGE as this page is left; the
            // name written is "OtherServicesPage", not this page's class name.
            Constants.ACTUAL_PAGE = "OtherServicesPage";
        }

        /// <summary>
        /// Replaces the placeholder texts from the XAML with Dictionary values. It runs after
        /// FillProductBrands, so it does not touch the product tiles.
        /// </summary>
        private async Task InitializeControls()
        {
            this.lblOtherServices.Text = Dictionary.LABEL_VELRATRA_VALUE;
            this.btnAtras.Text = Dictionary.LABEL_BUTTON_BACK_VALUE;
            this.lblServicesNo.Text = Dictionary.LABEL_NO_SERVICES_VALUE;

            this.lblMoreServices.Text = Dictionary.LABEL_MORE_VELRATRA_VALUE;
            this.etSearch.Placeholder = Dictionary.LABEL_SEARCH_VELRATRA_VALUE;
            this.btnMore.Text = Dictionary.LABEL_MORE_VELRATRA_VALUE;
            this.btnSend.Text = Dictionary.LABEL_VELRATRA_BUTTON_SEND_VALUE;
            this.lblMoreServicesPri.Text = Dictionary.LABEL_MORE_VELRATRA_VALUE;
            this.etyPhone.Placeholder = Dictionary.LABEL_NUMBER_PHONE_VALUE;
            this.etyEmail.Placeholder = Dictionary.LABEL_EMAIL_VALUE;
        }

        private async Task FillProductBrands()
        {
            try
            {
                // Tiles are only built while the grid is empty, so a repeated call does not add a
                // second set.
                if (this.gdCompanys.Children.Count == 0)
                {
                    this.strListProducts = await this.apiService.GetProductsSaleType(
                       new SubProductTypes[]
                        {
                            SubProductTypes.Velratra
                       });

                    if (!String.IsNullOrEmpty(this.strListProducts))
                    {
                        string[] strBrandPriority;
                        int intPosicionX = 0;
                        int intPosicionY = 0;

                        lblNoServicios.IsVisible = false;
                        slMore.IsVisible = true;
                        gdCompanys.IsVisible = true;

                        // Each item is read as productName, value (as a string), fee (as a number)
                        // and product code, then sorted by productName; that order is the order of
                        // the search list.
                        var listProduct = JsonConvert.DeserializeAnonymousType(this.strListProducts,
                        new[] { new { productName = "", value = "", fee = 0.0, product = "" } }).ToList().OrderBy(s => s.productName);

                        // The setting is split on ';' into entries and each entry on ','; the
                        // second field is the product code to match. Tiles follow the entry order,
                        // not the name order, and an entry with no comma throws here, which stops
                        // tile building and shows the error popup.
                        var strProductsPriority = UserConf.PinesMainProducts.Applicative_Value.Split(';');

                        for (int i = 0; i < strProductsPriority.Length; i++)
                        {
                            strBrandPriority = strProductsPriority[i].Split(',');

                            // Only the first product with a matching code gets a tile. A code with
                            // no match in the response is skipped without using a grid cell.
                            var productsFilter = listProduct.Where(w => w.product.Equals(strBrandPriority[1])).FirstOrDefault();

                            if (productsFilter != null)
                            {
                                var frProduct = new Frame
                                {
                                    CornerRadius = 5,
                                    HasShadow = false,
                                    WidthRequest = 95,
                                    HeightRequest = 95,
                                    AutomationId = productsFilter.productName.ToString() + "|" + productsFilter.value + "|" + productsFilter.fee + "|" + productsFilter.product
                                };

                                frProduct.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                                frProduct.SetDynamicResource(Frame.BackgroundColorProperty, "FrameBackgroundColor");

                                var imgProduct = new Image
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    Source = "logo_" + productsFilter.product.ToString() + "_OTHER_SERVICES.png",
                                    WidthRequest = 93,
                                    HeightRequest = 93
                                };

                                var singleTapG = new TapGestureRecognizer();

                                singleTapG.Tapped += OnButtonBrands;

                                frProduct.GestureRecognizers.Add(singleTapG);

                                frProduct.Content = imgProduct;

                                gdCompanys.Children.Add(frProduct, intPosicionX, intPosicionY);

                                // Tiles fill three columns row by row: positions go (0,0), (1,0),
                                // (2,0), and the fourth tile wraps to (0,1).
                                if (intPosicionX.Equals(2))
                                {
                                    intPosicionX = 0;
                                    intPosicionY += 1;
                                }
                                else
                                {
                                    intPosicionX += 1;
                                }
                            }
                        }

                        //Productos de la busqueda
                        if (this.listView.ItemsSource == null)
                        {
                            foreach (var item in listProduct)
                            {
                                this.ListProducts.Add(new ListProducts
                                {
                                    itemValue = item.productName.ToString() + "|" + item.value.ToString() + "|" + item.fee.ToString() + "|" + item.product.ToString(),
                                    itemText = item.productName
                                });
                            }
                        }
                    }
                    else
                    {
                        // An empty response shows the no-services message in place of the tiles
                        // and hides the bottom bar that opens the list.
                        gdCompanys.IsVisible = false;
                        lblNoServicios.IsVisible = true;
                        slMore.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a JSON that does not fit the expected shape, ends up
                // here. Tiles already added stay on screen.
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_VELRATRA_ERROR_PRODUCTS_VALUE,
                     Dictionary.LABEL_ERROR_VALUE,
                     "Error");
            }
        }

        /// <summary>
        /// Handles a tap on a provider tile. It reads the packed fields from the tapped frame,
        /// fills the hidden entries that the send step uses and switches to the sale form.
        /// </summary>
        private async void OnButtonBrands(object sender, EventArgs e)
        {
            try
            {
                //Obtiene los valores del AutomationId
                string[] strValues = ((Frame)sender).AutomationId.Split('|');

                this.lblService.Text = strValues[0].ToString();
                this.etyAmount.Text = strValues[1].ToString();
                // etyAmount keeps the raw value that is later sent with the sale. The visible copy
                // is parsed with Constants.cultureInfo and shown with two decimals, so "50" is
                // displayed as 50.00 with that culture's decimal separator.
                this.etyAmountText.Text = Convert.ToDouble(this.etyAmount.Text, Constants.cultureInfo).ToString("0.00", Constants.cultureInfo);
                this.etyFee.Text = strValues[2].ToString();
                this.etyProductCode.Text = strValues[3].ToString();
                this.etyPhone.Text = string.Empty;
                this.etyEmail.Text = string.Empty;

                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                slMore.IsVisible = false;
                btnAtras.IsVisible = true;
                btnClear.IconImageSource = "alertas_borrar.png";

            }
            catch (Exception ex)
            {
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE,
                     Dictionary.LABEL_ERROR_VALUE,
                     "Error");
            }
        }

        /// <summary>
        /// Same as OnButtonBrands but for a row of the search list. Unlike the tile tap it leaves
        /// etyEmail as it was. An item that is not a ListProducts becomes null and ends in the
        /// catch below.
        /// </summary>
        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var itemProduct = e.Item as ListProducts;

                //Obtiene los valores del producto seleccionado
                string[] strValues = itemProduct.itemValue.Split('|');

                this.lblService.Text = strValues[0].ToString();
                this.etyAmount.Text = strValues[1].ToString();
                this.etyAmountText.Text = Convert.ToDouble(this.etyAmount.Text, Constants.cultureInfo).ToString("0.00", Constants.cultureInfo);
                this.etyFee.Text = strValues[2].ToString();
                this.etyProductCode.Text = strValues[3].ToString();
                this.etyPhone.Text = string.Empty;

                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = false;
                slVenta.IsVisible = true;
                slMore.IsVisible = false;
                btnAtras.IsVisible = true;
                btnClear.IconImageSource = "alertas_borrar.png";
            }
            catch (Exception ex)
            {
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE,
                     Dictionary.LABEL_ERROR_VALUE,
                     "Error");
            }
        }

        private void etSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matching is a case-insensitive substring test done by lower-casing both sides. An
            // empty text matches every product, so the full list comes back when slMore_Clicked
            // clears the box.
            string keyboard = etSearch.Text.ToLower();

            listView.ItemsSource = ListProducts.Where(x => x.itemText.ToLower().Contains(keyboard));
        }

        private void etyPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // If the text fails the configured pattern, every non-digit is removed, so a pasted
            // "55-12" becomes "5512". Setting Text raises this handler again with the cleaned
            // value.
            if (!Regex.IsMatch(etyPhone.Text, UserConf.Regex_Only_Numbers.Applicative_Value, RegexOptions.CultureInvariant))
            {
                etyPhone.Text = Regex.Replace(etyPhone.Text, @"[^0-9]", string.Empty);
            }
        }

        private async void btnSend_Clicked(object sender, EventArgs e)
        {
            // While OPEN_PAGE is set, a tap is ignored. The finally block clears it, so it is
            // reset after every outcome, including a failed validation.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    // Checks run in this order and only the first failure is reported: empty
                    // phone, phone not exactly 10 digits, then an email that was typed but does
                    // not match CheckUserEmail.
                    if (string.IsNullOrEmpty(etyPhone.Text))
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_VELRATRA_ERROR_PHONE_EMPTY_VALUE,
                         Dictionary.LABEL_ERROR_VALUE,
                         "Error");
                    }
                    else if (etyPhone.Text.Length != 10)
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PHONE_LENGHT_VALUE,
                        Dictionary.LABEL_ERROR_VALUE,
                        "Error");
                    }
                    else if (!string.IsNullOrEmpty(etyEmail.Text) && !this.CheckUserEmail())
                    {
                        await this.dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_EMAIL_INVALID_VALUE,
                           Dictionary.LABEL_ERROR_VALUE,
                           "Error");
                    }
                    else
                    {
                        btnClear.IconImageSource = "icono_blanco.png";

                        IsBusy = true;

                        // The price comes from the hidden etyAmount, parsed with
                        // Constants.cultureInfo, not from the formatted text shown to the user.
                        var dbTotal = Convert.ToDecimal(etyAmount.Text, Constants.cultureInfo);

                        // Only a client type equal to "Credit" (exact, case-sensitive) skips the
                        // balance check. A null client type is checked like any other non-credit
                        // client.
                        if (UserConf.NewClientInfo.Client_Info.Client_Type != null)
                        {
                            if (!UserConf.NewClientInfo.Client_Info.Client_Type.ToString().Equals("Credit"))
                            {
                                // Passing false stops GetCurrentBalance from writing lblSaldo. If
                                // that call fails it shows its own popup and returns 0, so for any
                                // positive price the insufficient-balance popup follows as well.
                                var saldoActual = await GetCurrentBalance(false);
                                // A balance equal to the price is enough: with 50.00 available and
                                // a price of 50.00 the sale goes ahead.
                                if (saldoActual >= dbTotal)
                                {
                                    await ContinueSale(dbTotal);
                                }
                                else
                                {
                                    // The message text comes from the ApiService description for
                                    // code "05", followed by the current balance as currency.
                                    var strTicket = this.apiService.GetCodeDescription("05");

                                    await this.dialogService.ShowAlertPopup(strTicket + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + saldoActual.ToString("c", Constants.cultureInfo),
                                        Dictionary.LABEL_ERROR_TRANSACTION_VALUE,
                                        "Error");
                                }
                            }
                            else
                            {
                                await ContinueSale(dbTotal);
                            }
                        }
                        else
                        {
                            var saldoActual = await GetCurrentBalance(false);
                            if (saldoActual >= dbTotal)
                            {
                                await ContinueSale(dbTotal);
                            }
                            else
                            {
                                var strTicket = this.apiService.GetCodeDescription("05");

                                await this.dialogService.ShowAlertPopup(strTicket + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + saldoActual.ToString("c", Constants.cultureInfo),
                                    Dictionary.LABEL_ERROR_TRANSACTION_VALUE,
                                    "Error");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await this.dialogService.ShowAlertPopup(Dictionary.LABEL_VELRATRA_ERROR_SEND_VALUE,
                       Dictionary.LABEL_ERROR_VALUE,
                       "Error");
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
        /// Asks for confirmation with the service, phone, price and email filled into a Dictionary
        /// template passed through ApiService.StringFormatQuestion. Nothing is sent if the user
        /// answers no.
        /// </summary>
        private async Task ContinueSale(decimal dbTotal)
        {
            var strQuestion = await this.apiService.StringFormatQuestion(
                                string.Format(Dictionary.LABEL_QUESTION_VELRATRA_VALUE,
                                this.lblService.Text,
                                this.etyPhone.Text,
                                dbTotal.ToString("c", Constants.cultureInfo),
                                this.etyEmail.Text));

            if (await this.dialogService.ShowQuestionPopup(strQuestion,
                Dictionary.LABEL_QUESTION_VALUE,
                Dictionary.LABEL_BUTTON_YES_VALUE,
                Dictionary.LABEL_BUTTON_NO_VALUE))
            {
                // Sends the raw etyAmount text and the product code taken from the chosen item,
                // not the decimal price this method received.
                TransactionResponse transaction = await this.apiService.SaleVelratra(this.etyPhone.Text, this.etyAmount.Text, this.etyProductCode.Text, this.etyEmail.Text);

                // The form is reset right after the request returns, whatever the result.
                // ClearControls is not awaited, so its balance refresh continues alongside the
                // rest of this method.
                this.ClearControls();

                string strTicket = this.apiService.GetCodeDescription(transaction.responseCode);

                // The result is treated as an error only when its description text contains
                // "Error".
                if (strTicket.Contains("Error"))
                {
                    await this.dialogService.ShowAlertPopup(strTicket,
                    Dictionary.LABEL_ERROR_TRANSACTION_VALUE,
                    "Error");
                }
                else
                {
                    // The folio line is added only when providerFolio is present and responseCode
                    // is "00"; otherwise the receipt text starts with the newline, followed by
                    // whatever lblSaldo holds at this point.
                    string strTotalSaldo = (transaction.providerFolio != null && transaction.responseCode == "00" ? Dictionary.LABEL_FOLIO_VALUE + ": " + transaction.providerFolio : "") + "\n" + this.lblSaldo.Text;

                    await dialogService.ShowTicketPopup(strTotalSaldo, transaction.providerFolio, "VELRATRA");
                }
            }
        }

        /// <summary>
        /// Empties every sale entry and returns to the tiles. It then calls GetCurrentBalance with
        /// the default true, which writes the balance into lblSaldo.
        /// </summary>
        private async void ClearControls()
        {
            this.etyPhone.Text = string.Empty;
            this.etyAmount.Text = string.Empty;
            this.etyAmountText.Text = string.Empty;
            this.etyEmail.Text = string.Empty;
            this.etyProductCode.Text = string.Empty;

            slVenta.IsVisible = false;
            slBrandSelect.IsVisible = true;
            slMoreServices.IsVisible = false;
            slMore.IsVisible = true;
            btnAtras.IsVisible = false;
            btnClear.IconImageSource = "icono_blanco.png";

            await this.GetCurrentBalance();
        }

        /// <summary>
        /// Reads every entry in the balance response and keeps the last one's value, so an empty
        /// list or any failure returns 0. The label is only updated when swActualiza is true.
        /// </summary>
        private async Task<decimal> GetCurrentBalance(bool swActualiza = true)
        {
            decimal dcmSaldo = 0;

            try
            {
                string strPostData = await this.apiService.GetCurrentBalance();

                var listResult = JsonConvert.DeserializeObject<List<CurrentBalance>>(strPostData);

                foreach (CurrentBalance currentBalance in listResult)
                {
                    dcmSaldo = Convert.ToDecimal(currentBalance.Balance_Current, Constants.cultureInfo);

                    if (swActualiza == true)
                    {
                        this.lblSaldo.Text =
                        Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " +
                        Convert.ToDecimal(currentBalance.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
                    }
                }
            }
            catch (Exception Ex)
            {
                await this.dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE,
                Dictionary.LABEL_ERROR_VALUE, "Error");
            }

            return dcmSaldo;
        }

        private void btnAtras_Clicked(object sender, EventArgs e)
        {
            // Three cases. From the sale form it clears the inputs and returns to the tiles. From
            // the search list with no product chosen (etyAmount empty) it returns to the tiles.
            // From the list after a product was chosen it returns to that product's sale form with
            // its entries kept.
            if (slVenta.IsVisible == true)
            {
                this.etyPhone.Text = string.Empty;
                this.etyEmail.Text = string.Empty;
                this.etyAmount.Text = string.Empty;
                this.etyAmountText.Text = string.Empty;
                this.etyProductCode.Text = string.Empty;

                slVenta.IsVisible = false;
                slBrandSelect.IsVisible = true;
                slMoreServices.IsVisible = false;
                slMore.IsVisible = true;
                btnAtras.IsVisible = false;
                btnClear.IconImageSource = "icono_blanco.png";
            }
            else if (slMoreServices.IsVisible == true && String.IsNullOrEmpty(this.etyAmount.Text))
            {
                slMoreServices.IsVisible = false;
                slBrandSelect.IsVisible = true;
                slVenta.IsVisible = false;
                slMore.IsVisible = true;
                btnAtras.IsVisible = false;
            }
            else if (slMoreServices.IsVisible == true && !String.IsNullOrEmpty(this.etyAmount.Text))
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
        /// Opens the search list from the bottom bar or the sale form. etyAmount is not cleared
        /// here, so the back button can return to a product already chosen.
        /// </summary>
        private void slMore_Clicked(object sender, EventArgs e)
        {
            this.slMoreServices.IsVisible = true;
            this.slBrandSelect.IsVisible = false;
            this.slVenta.IsVisible = false;
            this.slMore.IsVisible = false;
            this.btnAtras.IsVisible = true;
            this.etSearch.Text = string.Empty;
            btnClear.IconImageSource = "icono_blanco.png";
        }

        /// <summary>
        /// Clears only the phone and email; the chosen product and its price stay.
        /// </summary>
        private void btnClear_Clicked(object sender, EventArgs e)
        {
            this.etyPhone.Text = string.Empty;
            this.etyEmail.Text = string.Empty;
        }

        private bool CheckUserEmail()
        {
            //Si la captura es diferente deDirEmail, las validaciones son inválidas
            string regex = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])?@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";

            if (!Regex.IsMatch(etyEmail.Text, regex))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Always returns true, so the system back button never closes this page by itself. The
        /// prompt runs on the main thread, and a yes answer navigates through NavigationService
        /// with an empty page name.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await this.dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE,
                    Dictionary.LABEL_QUESTION_VALUE,
                    Dictionary.LABEL_BUTTON_YES_VALUE,
                    Dictionary.LABEL_BUTTON_NO_VALUE))
                    {
                        await this.navigationService.Navigate("", null);
                    }

                    Constants.OPEN_PAGE = false;
                });
            }

            return true;
        }
        #endregion
    }
}
