/*
 * Builds and pages the report lists shown on this page, and opens a popup with a deposit's details
 * and charges. showDataGridPayments parses the JSON in strData into payments, adds each folio not
 * already present to paymentsReport, and sums the added values into the total label. It also sets
 * the first slice, the page count and the pager buttons. The four button handlers share intPage,
 * skip and totalPages. Each one pages the first non-empty report collection, checked in the order
 * transactions, transfers, sales, payments. SelectDepositDetail uses the static
 * Constants.OPEN_PAGE flag so that only one deposit lookup runs at a time.
 */
using Newtonsoft.Json;
using System;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    public partial class ReportResultPage : ContentPage
    {
        private void showDataGridPayments()
        {
            // Only values of payments actually added to paymentsReport are summed, so folios
            // skipped as duplicates do not count toward the total.
            decimal dcmTotal = 0;

            List<Payments> payments = JsonConvert.DeserializeObject<List<Payments>>(strData);

            foreach (Payments payment in payments)
            {
                // Counts entries already in paymentsReport with the same folio. This covers
                // duplicates within this JSON and any entries the field already held, since the
                // collection is not cleared here.
                int intIndex = paymentsReport.ToList().Where(x => x.Folio.Equals(payment.Folio)).Count();

                if (intIndex == 0)
                {
                    // Values are parsed with Constants.cultureInfo, the same culture used to print
                    // them as currency, so the total and each row's text agree.
                    dcmTotal += Convert.ToDecimal(payment.Value, Constants.cultureInfo);

                    paymentsReport.Add(new PaymentsReport()
                    {
                        Name = payment.Name,
                        Folio = payment.Folio,
                        Product = payment.Product,
                        Value = Convert.ToDecimal(payment.Value, Constants.cultureInfo).ToString("c", Constants.cultureInfo),
                        T_Date = Convert.ToDateTime(payment.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("dd/MM/yyyy"),
                        T_Hour = Convert.ToDateTime(payment.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("hh:mm tt"),
                        Deposit_ID = payment.Deposit_ID,
                        Deposito = payment,
                        Deposit_Header = "Ver Detalles",
                    });
                }
            }


            if (paymentsReport.Count > 0)
            {
                // The page count rounds up so a partial last page still counts. For example, 23
                // rows with TakeItemsCount 10 give Math.Ceiling(2.3) = 3 pages.
                totalPages = Convert.ToInt32(Math.Ceiling(paymentsReport.Count / Convert.ToDouble(TakeItemsCount)));

                lblPages.Text = "1-" + TakeItemsCount.ToString();

                // Starts at the current skip offset and takes at most one page of rows. Both grids
                // below are bound to this same slice.
                var paymentsTaken = paymentsReport.Skip(skip).Take(TakeItemsCount);

                fListPayments.ItemsSource = paymentsTaken;
                fListPaymentsApplied.ItemsSource = paymentsTaken;

                // The pager only appears when there is more than one page. It starts on page one,
                // so back and home are disabled and next and final use the active images.
                if (paymentsReport.Count > TakeItemsCount)
                {
                    btnsPaggination.IsVisible = true;

                    btnBack.Source = "anterior_desactivado.png";
                    btnBack.IsEnabled = false;

                    btnHome.Source = "inicio_desactivado.png";
                    btnHome.IsEnabled = false;

                    btnNext.Source = "siguiente_activado.png";

                    btnFinal.Source = "final_activado.png";
                }
                else
                {
                    btnsPaggination.IsVisible = false;
                }

                // Status "1" shows the gPayments grid; any other status shows gPaymentsApplied.
                // Both grids share the same data.
                if (strStatus.Equals("1"))
                {
                    gPayments.IsVisible = true;
                }
                else
                {
                    gPaymentsApplied.IsVisible = true;
                }   
                
                lblTrans.Text = paymentsReport.Count.ToString();
                lblTotal.Text = dcmTotal.ToString("c", Constants.cultureInfo);

                lblNoDatos.IsVisible = false;

                // Returns early so the no-data state below is only reached when no rows were
                // collected.
                return;
            }

            gPayments.IsVisible = false;
            gPaymentsApplied.IsVisible = false;
            lblNoDatos.IsVisible = true;
        }

        /// <summary>
        /// Steps back one page. Next and final are re-enabled first because moving back always
        /// leaves at least one page after the current one.
        /// </summary>
        private void btnBack_Clicked(object sender, EventArgs e)
        {
            btnNext.Source = "siguiente_activado.png";
            btnNext.IsEnabled = true;

            btnFinal.Source = "final_activado.png";
            btnFinal.IsEnabled = true;

            intPage--;

            // On page one there is nothing before, so back and home are disabled; otherwise both
            // stay active.
            if (intPage.Equals(1))
            {
                btnBack.Source = "anterior_desactivado.png";
                btnBack.IsEnabled = false;

                btnHome.Source = "inicio_desactivado.png";
                btnHome.IsEnabled = false;
            }
            else
            {
                btnBack.Source = "anterior_activado.png";
                btnBack.IsEnabled = true;

                btnHome.Source = "inicio_activado.png";
                btnHome.IsEnabled = true;
            }

            // The offset is only reduced while it is above zero, which keeps a back press on the
            // first offset from moving further.
            if (skip > 0)
            {
                skip -= SkipItemsCount;
            }

            // Shows the nominal range of the new page. For example, with TakeItemsCount 10 on page
            // 2 this reads "11-20".
            lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + (intPage * TakeItemsCount).ToString();

            // Only the first non-empty report collection is re-sliced, in the same order used by
            // the other pager handlers.
            if (transactionsReport.Count > 0)
            {
                var transactionsTaken = transactionsReport.Skip(skip).Take(TakeItemsCount);

                fListTransactions.ItemsSource = transactionsTaken;
                fListTransactionsServices.ItemsSource = transactionsTaken;
            }
            else if (transfersReport.Count > 0)
            {
                var transfersTaken = transfersReport.Skip(skip).Take(TakeItemsCount);

                fListTransfers.ItemsSource = transfersTaken;
                fListTransfersReceived.ItemsSource = transfersTaken;
            }
            else if (salesReport.Count > 0)
            {
                var salesTaken = salesReport.Skip(skip).Take(TakeItemsCount);

                fListSales.ItemsSource = salesTaken;
            }
            else if (paymentsReport.Count > 0)
            {
                var paymentsTaken = paymentsReport.Skip(skip).Take(TakeItemsCount);

                fListPayments.ItemsSource = paymentsTaken;
                fListPaymentsApplied.ItemsSource = paymentsTaken;
            }
        }

        /// <summary>
        /// Steps forward one page. The range label, button states and offset are updated before the
        /// new slice is bound.
        /// </summary>
        private void btnNext_Clicked(object sender, EventArgs e)
        {
            btnBack.Source = "anterior_activado.png";
            btnBack.IsEnabled = true;

            btnHome.Source = "inicio_activado.png";
            btnHome.IsEnabled = true;

            intPage++;

            // Pages before the last show the full nominal range. The last page instead ends the
            // range at the report's row count, and strTitle picks which report that is.
            if (intPage < totalPages)
            {
                lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + (intPage * TakeItemsCount).ToString();
            }
            else
            {
                if (strTitle.Equals(Dictionary.LABEL_TRANSACTIONS_VALUE))
                {
                    // For example, 23 transactions with TakeItemsCount 10 on page 3 read "21-23".
                    lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + transactionsReport.Count.ToString();
                }
                else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE) || strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
                {
                    lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + transfersReport.Count.ToString();
                }
                else if (strTitle.Equals(Dictionary.LABEL_SALES_VALUE))
                {
                    lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + salesReport.Count.ToString();
                }
                else if (strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_PENDINGS_VALUE) ||
                    strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_APPLIED_VALUE))
                {
                    lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + paymentsReport.Count.ToString();
                }
            }

            // Reaching totalPages disables next and final; any earlier page keeps them active.
            if (intPage.Equals(totalPages))
            {
                btnNext.Source = "siguiente_desactivado.png";
                btnNext.IsEnabled = false;

                btnFinal.Source = "final_desactivado.png";
                btnFinal.IsEnabled = false;
            }
            else
            {
                btnNext.Source = "siguiente_activado.png";
                btnNext.IsEnabled = true;

                btnFinal.Source = "final_activado.png";
                btnFinal.IsEnabled = true;
            }

            // The offset advances only while it is still below the row count of the report that
            // matches strTitle.
            if (strTitle.Equals(Dictionary.LABEL_TRANSACTIONS_VALUE))
            {
                if (skip < transactionsReport.Count)
                {
                    skip += SkipItemsCount;
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE) || strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
            {
                if (skip < transfersReport.Count)
                {
                    skip += SkipItemsCount;
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_SALES_VALUE))
            {
                if (skip < salesReport.Count)
                {
                    skip += SkipItemsCount;
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_PENDINGS_VALUE) ||
                strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_APPLIED_VALUE))
            {
                if (skip < paymentsReport.Count)
                {
                    skip += SkipItemsCount;
                }
            }

            // Binds the slice at the updated offset, taking the first non-empty report in the
            // fixed order, as in the other handlers.
            if (transactionsReport.Count > 0)
            {
                var transactionsTaken = transactionsReport.Skip(skip).Take(TakeItemsCount);

                fListTransactions.ItemsSource = transactionsTaken;
                fListTransactionsServices.ItemsSource = transactionsTaken;
            }
            else if (transfersReport.Count > 0)
            {
                var transfersTaken = transfersReport.Skip(skip).Take(TakeItemsCount);

                fListTransfers.ItemsSource = transfersTaken;
                fListTransfersReceived.ItemsSource = transfersTaken;
            }
            else if (salesReport.Count > 0)
            {
                var salesTaken = salesReport.Skip(skip).Take(TakeItemsCount);

                fListSales.ItemsSource = salesTaken;
            }
            else if (paymentsReport.Count > 0)
            {
                var paymentsTaken = paymentsReport.Skip(skip).Take(TakeItemsCount);

                fListPayments.ItemsSource = paymentsTaken;
                fListPaymentsApplied.ItemsSource = paymentsTaken;
            }
        }

        /// <summary>
        /// Jumps back to the first page by resetting both the page number and the offset before the
        /// slice is taken.
        /// </summary>
        private void btnHome_Clicked(object sender, EventArgs e)
        {
            intPage = 1;
            skip = 0;

            btnNext.Source = "siguiente_activado.png";
            btnNext.IsEnabled = true;

            btnFinal.Source = "final_activado.png";
            btnFinal.IsEnabled = true;

            btnBack.Source = "anterior_desactivado.png";
            btnBack.IsEnabled = false;

            btnHome.Source = "inicio_desactivado.png";
            btnHome.IsEnabled = false;

            // Shows the nominal first-page range, the same text set when the payments list is
            // first built.
            lblPages.Text = "1-" + TakeItemsCount.ToString();

            if (transactionsReport.Count > 0)
            {
                var transactionsTaken = transactionsReport.Skip(skip).Take(TakeItemsCount);

                fListTransactions.ItemsSource = transactionsTaken;
                fListTransactionsServices.ItemsSource = transactionsTaken;
            }
            else if (transfersReport.Count > 0)
            {
                var transfersTaken = transfersReport.Skip(skip).Take(TakeItemsCount);

                fListTransfers.ItemsSource = transfersTaken;
                fListTransfersReceived.ItemsSource = transfersTaken;
            }
            else if (salesReport.Count > 0)
            {
                var salesTaken = salesReport.Skip(skip).Take(TakeItemsCount);

                fListSales.ItemsSource = salesTaken;
            }
            else if (paymentsReport.Count > 0)
            {
                var paymentsTaken = paymentsReport.Skip(skip).Take(TakeItemsCount);

                fListPayments.ItemsSource = paymentsTaken;
                fListPaymentsApplied.ItemsSource = paymentsTaken;
            }
        }

        /// <summary>
        /// Jumps to the last page. With SkipItemsCount and TakeItemsCount both 10 and 3 pages, skip
        /// becomes 30 - 10 = 20, so the slice starts at row 21.
        /// </summary>
        private void btnFinal_Clicked(object sender, EventArgs e)
        {
            intPage = totalPages;
            skip = SkipItemsCount * totalPages - TakeItemsCount;

            btnNext.Source = "siguiente_desactivado.png";
            btnNext.IsEnabled = false;

            btnFinal.Source = "final_desactivado.png";
            btnFinal.IsEnabled = false;

            btnBack.Source = "anterior_activado.png";
            btnBack.IsEnabled = true;

            btnHome.Source = "inicio_activado.png";
            btnHome.IsEnabled = true;

            // The last page's range ends at the row count of the report that matches strTitle,
            // like the last-page branch of btnNext_Clicked.
            if (strTitle.Equals(Dictionary.LABEL_TRANSACTIONS_VALUE))
            {
                lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + transactionsReport.Count.ToString();
            }
            else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE) || strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
            {
                lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + transfersReport.Count.ToString();
            }
            else if (strTitle.Equals(Dictionary.LABEL_SALES_VALUE))
            {
                lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + salesReport.Count.ToString();
            }
            else if (strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_PENDINGS_VALUE) ||
                strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_APPLIED_VALUE))
            {
                lblPages.Text = (((intPage - 1) * TakeItemsCount) + 1).ToString() + "-" + paymentsReport.Count.ToString();
            }

            // Re-slices the first non-empty report at the last-page offset.
            if (transactionsReport.Count > 0)
            {
                var transactionsTaken = transactionsReport.Skip(skip).Take(TakeItemsCount);

                fListTransactions.ItemsSource = transactionsTaken;
                fListTransactionsServices.ItemsSource = transactionsTaken;
            }
            else if (transfersReport.Count > 0)
            {
                var transfersTaken = transfersReport.Skip(skip).Take(TakeItemsCount);

                fListTransfers.ItemsSource = transfersTaken;
                fListTransfersReceived.ItemsSource = transfersTaken;
            }
            else if (salesReport.Count > 0)
            {
                var salesTaken = salesReport.Skip(skip).Take(TakeItemsCount);

                fListSales.ItemsSource = salesTaken;
            }
            else if (paymentsReport.Count > 0)
            {
                var paymentsTaken = paymentsReport.Skip(skip).Take(TakeItemsCount);

                fListPayments.ItemsSource = paymentsTaken;
                fListPaymentsApplied.ItemsSource = paymentsTaken;
            }
        }

        /// <summary>
        /// Opens the deposit details popup for a tapped payment row. It makes two API calls on a
        /// worker thread, splits the charge into net amount and tax, and passes the results to the
        /// popup.
        /// </summary>
        private async void SelectDepositDetail(object sender, EventArgs e)
        {
            // Taps arriving while a lookup is in progress are ignored. The flag is static, so it
            // also blocks any other code that checks Constants.OPEN_PAGE.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;

                try
                {
                    IsBusy = true;

                    // The tapped item's parameter must be a Payments object; a different type
                    // throws and ends in the error alert.
                    Payments payment = (Payments)((TappedEventArgs)e).Parameter;

                    // The deposit itself. A null result skips the popup entirely, with no alert
                    // shown.
                    List<Deposits> deposits = await Task.Run(() => apiService.GetDepositbyPaymentDate(Convert.ToInt32(payment.Deposit_ID), "05", 2, Convert.ToDateTime(payment.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("yyyy-MM-dd")));

                    if (deposits != null)
                    {
                        decimal dcmChargeTotal = 0;
                        decimal dcmChargeSales = 0;
                        decimal dcmChargeIVA = 0;
                        decimal dcmChargeTrx = 0;

                        // The charges for the same deposit and date, using a second request code.
                        // A null result leaves all charge amounts at zero.
                        List<Deposits> depositsCharge = await Task.Run(() => apiService.GetDepositbyPaymentDate(Convert.ToInt32(payment.Deposit_ID), "09", 4, Convert.ToDateTime(payment.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("yyyy-MM-dd")));

                        if (depositsCharge != null)
                        {
                            // Items whose description contains "CT." add to the transaction
                            // charge, and the other items add to the total charge.
                            foreach (Deposits item in depositsCharge)
                            {
                                if (item.Transaction_Description.Contains("CT."))
                                {
                                    dcmChargeTrx += item.Transaction_Sale_Amount;
                                }
                                else
                                {
                                    dcmChargeTotal += item.Transaction_Sale_Amount;
                                }
                            }
                        }

                        // The total charge includes tax, so dividing by 1.16 gives the net part
                        // and the remainder is the tax. For example, a total of 116 gives a net
                        // charge of 100 and tax of 16.
                        dcmChargeSales = dcmChargeTotal / Convert.ToDecimal(1.16);
                        dcmChargeIVA = dcmChargeTotal - dcmChargeSales;

                        // Header fields come from the first deposit returned. An empty list makes
                        // FirstOrDefault return null, and the member access throws into the catch
                        // below.
                        await dialogService.ShowDepositDetailsPopup(payment.Product, payment.Reference, deposits.FirstOrDefault().Transaction_Date, deposits.FirstOrDefault().Payment_Date, deposits.FirstOrDefault().Client_Bank_Reference, deposits.FirstOrDefault().Deposit_Folio, deposits.FirstOrDefault().Deposit_Import_Amount, dcmChargeSales, dcmChargeIVA, dcmChargeTrx);
                    }
                }
                catch (Exception)
                {
                    // Any failure in the lookups, casts, date conversions or popup shows one
                    // generic alert.
                    await dialogService.ShowAlertPopup("No se pudo obtener la informacion del deposito", Dictionary.LABEL_ERROR_VALUE, "Error");
                }
                finally
                {
                    // Runs on every path, so the guard flag and busy indicator are always released
                    // and later taps can open the popup again.
                    Constants.OPEN_PAGE = false;
                    IsBusy = false;
                }
            }
        }
    }
}
