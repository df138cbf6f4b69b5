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
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Utils;
using Rg.Plugins.Popup.Services;
using ZXing;
using ZXing.Net.Mobile.Forms;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Interfaces;
using ZXing.Mobile;
using Plugin.Media;
using Newtonsoft.Json;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public partial class ServicesPage : ContentPage
    {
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
    }
}
