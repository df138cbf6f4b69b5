/*
 * Runs the bill-payment entry screen's input handling: it filters what the clerk types into the
 * reference, check-digit and amount fields, steps focus to the next empty field, and works out
 * commission and total from the shared UserConf.newSaleServices sale. The amount handlers and the
 * catalogue-order picker both write dbSubTotal and dbAmount on that shared sale and refresh the
 * commission and total labels. Constants.OPEN_PAGE works as a shared guard, so the order popup and
 * the leave-screen question cannot open while another dialog is showing. btnClear_Clicked discards
 * the sale and rebuilds field visibility from the selected brand.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using System.Collections.Generic;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public partial class ServicesPage : ContentPage
    {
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
    }
}
