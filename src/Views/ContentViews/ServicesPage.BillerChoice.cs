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
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;

using XamarinTordaRioApp.Interfaces;
using ZXing.Net.Mobile.Forms;
using System.IO;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public partial class ServicesPage : ContentPage
    {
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
    }
}
