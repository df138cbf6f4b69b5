/*
 * Renders one report on a mobile page from a pipe-delimited source string. The constructor splits
 * that string into a title, a date, a sales-point ID, a JSON payload and, for payment reports, a
 * status. The title also picks the page name that is recorded when the page closes. OnAppearing
 * runs InitializeControls, which uses the same title to set the column headers and choose one of
 * the show methods. Each show method deserializes the JSON into its own list field and sums the
 * amounts. It then binds the first page of rows, shows the row count and total, and sets up the
 * paging buttons.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.DataGrid;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms.DataGrid.Converters;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Rg.Plugins.Popup.Pages;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportResultPage : ContentPage
    {
        /// <summary>
        /// Service instances are created in the constructor; textWidth is resolved through
        /// DependencyService, so it depends on a platform registration of ITextWidth.
        /// </summary>
        DialogService dialogService;
        ApiService apiService;
        readonly ITextWidth textWidth;

        /// <summary>
        /// Each report list is filled only while it is empty (see InitializeControls), so rows are
        /// built once even if the page appears again.
        /// </summary>
        List<Transactions> transactionsReport = new List<Transactions>();
        List<PaymentsReport> paymentsReport = new List<PaymentsReport>();
        List<Transfers> transfersReport = new List<Transfers>();
        List<Sales> salesReport = new List<Sales>();

        /// <summary>
        /// Both counts default to 10 but are overwritten in the constructor from the same user
        /// setting.
        /// </summary>
        int TakeItemsCount = 10;
        int SkipItemsCount = 10;
        /// <summary>
        /// Row offset into the report list for the page being bound; the show methods use it with
        /// Take(TakeItemsCount), and it starts at 0, the first page.
        /// </summary>
        int skip = 0;

        string strTitle = string.Empty;
        string strDate = string.Empty;
        string SPT_ID = string.Empty;
        string strData = string.Empty;
        string strPage = string.Empty;
        string strStatus = string.Empty;
        /// <summary>
        /// Paging state: intPage starts at 1, and totalPages is recomputed by whichever show method
        /// runs.
        /// </summary>
        int intPage = 1;
        int totalPages = 1;

        /// <summary>
        /// strSource must hold at least four '|'-separated fields (five for payment reports), or
        /// the indexing below throws IndexOutOfRangeException; a null or empty source leaves every
        /// field at its default.
        /// </summary>
        public ReportResultPage(string strSource)
        {
            InitializeComponent();

            // Binding to the page itself lets XAML bindings resolve against this page's
            // properties, such as IsBusy, which stays true until OnAppearing finishes loading.
            BindingContext = this;
            IsBusy = true;

            dialogService = new DialogService();
            apiService = new ApiService();
            // Convert.ToInt32 throws if the stored setting is not an integer string.
            TakeItemsCount = Convert.ToInt32(UserConf.Report_Take_Items_Count.Applicative_Value);
            SkipItemsCount = Convert.ToInt32(UserConf.Report_Take_Items_Count.Applicative_Value);
            textWidth = DependencyService.Get<ITextWidth>();

            if (!string.IsNullOrEmpty(strSource))
            {
                string[] data = strSource.Split('|');
                strTitle = data[0];
                strDate = data[1];
                SPT_ID = data[2];
                strData = data[3];

                // Each title maps to a page name stored in ACTUAL_PAGE on disappearing; a title
                // matching none leaves strPage empty.
                if (strTitle.Equals(Dictionary.LABEL_TRANSACTIONS_VALUE))
                {
                    strPage = "TransactionsPage";
                }
                else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE))
                {
                    strPage = "TransfersPage";
                }
                else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
                {
                    strPage = "TransfersReceivedPage";
                }
                else if (strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_PENDINGS_VALUE) || strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_APPLIED_VALUE))
                {
                    // Only the payment titles read a fifth field.
                    strStatus = data[4];
                    strPage = "PaymentsPage";
                }
                else if (strTitle.Equals(Dictionary.LABEL_SALES_VALUE))
                {
                    strPage = "SalesPage";
                }
            }
        }

        /// <summary>
        /// Declared async void because it overrides a void lifecycle method; IsBusy is cleared only
        /// after InitializeControls completes.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await InitializeControls();
            IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Records which report page was last left.
            Constants.ACTUAL_PAGE = strPage;
        }

        /// <summary>
        /// The title is compared again with the same values the constructor used, so the header
        /// setup and the show method called always match the strPage chosen there.
        /// </summary>
        private async Task InitializeControls()
        {
            lblTitle.Text = strTitle;
            lblDate.Text = strDate;

            if (strTitle.Equals(Dictionary.LABEL_TRANSACTIONS_VALUE))
            {
                // The empty-list check keeps a repeated OnAppearing from appending the same rows a
                // second time.
                if (transactionsReport.Count.Equals(0))
                {
                    lblTrxPhone.Text = Dictionary.LABEL_PHONE_VALUE;
                    lblTrxBrand.Text = Dictionary.LABEL_BRAND_VALUE;
                    // Chained assignment sets the same header on both the plain and the services
                    // grid, since either may be shown.
                    lblTrxFolio.Text = lblTrxServicesFolio.Text = Dictionary.LABEL_FOLIO_VALUE;
                    lblTrxAmount.Text = lblTrxServicesAmount.Text = Dictionary.LABEL_VALUE_VALUE;
                    lblTrxTime.Text = lblTrxServicesTime.Text = Dictionary.LABEL_TIME_VALUE;
                    lblTrxServicesReference.Text = Dictionary.LABEL_REFERENCE_VALUE;
                    lblTrxServicesProd.Text = Dictionary.LABEL_PRODUCT_VALUE;
                    showDataGridTransactions();
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_PENDINGS_VALUE) || strTitle.Equals(Dictionary.LABEL_PAYMENTS_VALUE + " " + Dictionary.LABEL_APPLIED_VALUE))
            {
                if (paymentsReport.Count.Equals(0))
                {
                    lblPayTDate.Text = Dictionary.LABEL_DATE_VALUE;
                    lblPayProduct.Text = lblPayAppliedProduct.Text = Dictionary.LABEL_PRODUCT_VALUE;
                    lblPayFolio.Text = lblPayAppliedFolio.Text = Dictionary.LABEL_FOLIO_VALUE;
                    lblPayAmount.Text = lblPayAppliedAmount.Text = Dictionary.LABEL_VALUE_VALUE;
                    lblPayAppliedDateApplied.Text = Dictionary.LABEL_TIME_VALUE;
                    lblPayAppliedDeposit.Text = "Deposito";
                    showDataGridPayments();
                    // Picks the payment with the longest Product string, a missing Product counting
                    // as empty. That payment's folio and currency-formatted value are then passed
                    // to calculateWidth; an empty list passes nothing.
                    var charSpecial = JsonConvert.DeserializeObject<List<Payments>>(strData).OrderByDescending(s => s.Product?.Length ?? 0).FirstOrDefault();
                    if (charSpecial != null)
                    {
                        textWidth.calculateWidth(charSpecial.Folio);
                        textWidth.calculateWidth(Convert.ToDecimal(charSpecial.Value, Constants.cultureInfo).ToString("c", Constants.cultureInfo));
                    }
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE) || strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
            {
                if (transfersReport.Count.Equals(0))
                {
                    lblTransferSalePoint.Text = Dictionary.LABEL_NAME_SALE_VALUE;
                    lblTransferHour.Text = lblTransferReceivedHour.Text = Dictionary.LABEL_TIME_VALUE;
                    lblTransferAmount.Text = lblTransferReceivedAmount.Text = Dictionary.LABEL_AMOUNT_VALUE;
                    lblTransferReceivedFather.Text = Dictionary.LABEL_FATHER_NAME_VALUE;
                    showDataGridTransfers();
                }
            }
            else if (strTitle.Equals(Dictionary.LABEL_SALES_VALUE))
            {
                if (salesReport.Count.Equals(0))
                {
                    lblSaleBrand.Text = Dictionary.LABEL_BRAND_VALUE;
                    lblSaleAmount.Text = Dictionary.LABEL_AMOUNT_VALUE;
                    showDataGridSales();
                }
            }
        }

        /// <summary>
        /// Deserializes strData into transactions, converts them into display rows and sums their
        /// values.
        /// </summary>
        private void showDataGridTransactions()
        {
            decimal sum = 0;
            foreach (Transactions transaction in JsonConvert.DeserializeObject<List<Transactions>>(strData))
            {
                // Deduplicates by Folio: for folios A, B, A only two rows are added, and the sum
                // counts only the first A.
                if (transactionsReport.Where(x => x.Folio.Equals(transaction.Folio)).ToList().Count().Equals(0))
                {
                    // The sum adds the raw decimal values before they are turned into currency
                    // strings for display.
                    sum += Convert.ToDecimal(transaction.Value, Constants.cultureInfo);
                    transactionsReport.Add(new Transactions
                    {
                        Name = transaction.Name,
                        Folio = transaction.Folio,
                        Phone = transaction.Phone,
                        Reference = transaction.Reference,
                        Brand = transaction.Brand,
                        Product = transaction.Product,
                        Value = Convert.ToDecimal(transaction.Value, Constants.cultureInfo).ToString("c", Constants.cultureInfo),
                        T_Date = Convert.ToDateTime(transaction.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("hh:mm tt")
                    });
                }
            }

            if (transactionsReport.Count > 0)
            {
                // Page count is the row count divided by the page size, rounded up: 23 rows at 10
                // per page gives ceiling(2.3) = 3.
                totalPages = Convert.ToInt32(Math.Ceiling(transactionsReport.Count / Convert.ToDouble(TakeItemsCount)));
                // Shows "1-" followed by the page size, whatever the actual row count.
                lblPages.Text = "1-" + TakeItemsCount.ToString();
                // Skip and Take build a deferred query that is evaluated when the list views read
                // it; both views get the same query and only one is made visible below.
                var dataGrid = transactionsReport.Skip(skip).Take(TakeItemsCount);
                fListTransactions.ItemsSource = dataGrid;
                fListTransactionsServices.ItemsSource = dataGrid;

                // The paging bar appears only when there is more than one page; on the first page
                // Back and Home are disabled, and Next and Final show their active images.
                if (transactionsReport.Count > TakeItemsCount)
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

                // int.Parse throws if SPT_ID is not an integer; the listed IDs show the services
                // layout (reference and product columns), and all other IDs show the phone and
                // brand layout.
                if (int.Parse(SPT_ID).Equals(SubProductTypes.PagoDeServiciosZentator.ToInt()) || int.Parse(SPT_ID).Equals(SubProductTypes.PagoDeServicios.ToInt()) || int.Parse(SPT_ID).Equals(SubProductTypes.RedesDePeaje.ToInt()) || int.Parse(SPT_ID).Equals(SubProductTypes.Todito.ToInt()) || int.Parse(SPT_ID).Equals(SubProductTypes.PaymentQR.ToInt()))
                {
                    gTransactionsServices.IsVisible = true;
                }
                else
                {
                    gTransactions.IsVisible = true;
                }

                lblTrans.Text = transactionsReport.Count.ToString();
                lblTotal.Text = sum.ToString("c", Constants.cultureInfo);
                lblNoDatos.IsVisible = false;
            }
            else
            {
                gTransactions.IsVisible = false;
                gTransactionsServices.IsVisible = false;
                lblNoDatos.IsVisible = true;
            }
        }

        /// <summary>
        /// Unlike transactions, transfers are not deduplicated, so every deserialized entry is
        /// summed and listed.
        /// </summary>
        private void showDataGridTransfers()
        {
            decimal sum = 0;
            foreach (Transfers transfer in JsonConvert.DeserializeObject<List<Transfers>>(strData))
            {
                sum += Convert.ToDecimal(transfer.T_Amount, Constants.cultureInfo);
                transfersReport.Add(new Transfers
                {
                    Father_Name = transfer.Father_Name,
                    Name = transfer.Name,
                    T_Date = Convert.ToDateTime(transfer.T_Date, new System.Globalization.CultureInfo("en-US")).ToString("hh:mm tt"),
                    T_Amount = Convert.ToDecimal(transfer.T_Amount, Constants.cultureInfo).ToString("c", Constants.cultureInfo)
                });
            }

            if (transfersReport.Count > 0)
            {
                // Same rounding-up page count as the other reports.
                totalPages = Convert.ToInt32(Math.Ceiling(transfersReport.Count / Convert.ToDouble(TakeItemsCount)));
                lblPages.Text = "1-" + TakeItemsCount.ToString();
                var dataGrid = transfersReport.Skip(skip).Take(TakeItemsCount);
                fListTransfers.ItemsSource = dataGrid;
                fListTransfersReceived.ItemsSource = dataGrid;

                if (transfersReport.Count > TakeItemsCount)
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

                // The title decides whether the sent or the received grid is shown; both were
                // given the same rows.
                if (strTitle.Equals(Dictionary.LABEL_TRANSFER_VALUE))
                {
                    gTransfers.IsVisible = true;
                }
                else if (strTitle.Equals(Dictionary.LABEL_TRANSFER_RECEIVED_VALUE))
                {
                    gTransfersReceived.IsVisible = true;
                }

                lblTrans.Text = transfersReport.Count.ToString();
                lblTotal.Text = sum.ToString("c", Constants.cultureInfo);
                lblNoDatos.IsVisible = false;
            }
            else
            {
                gTransfers.IsVisible = false;
                gTransfersReceived.IsVisible = false;
                lblNoDatos.IsVisible = true;
            }
        }

        /// <summary>
        /// Same steps as the transfer report, for sales with brand and amount; there is only one
        /// sales grid.
        /// </summary>
        private void showDataGridSales()
        {
            decimal sum = 0;
            foreach (Sales sale in JsonConvert.DeserializeObject<List<Sales>>(strData))
            {
                // amount is parsed with Constants.cultureInfo, so it must use that culture's
                // number format or Convert.ToDecimal throws FormatException.
                sum += Convert.ToDecimal(sale.amount, Constants.cultureInfo);
                salesReport.Add(new Sales
                {
                    Client_alias = sale.Client_alias,
                    Brand_Name = sale.Brand_Name,
                    amount = Convert.ToDecimal(sale.amount, Constants.cultureInfo).ToString("c", Constants.cultureInfo)
                });
            }

            if (salesReport.Count > 0)
            {
                totalPages = Convert.ToInt32(Math.Ceiling(salesReport.Count / Convert.ToDouble(TakeItemsCount)));
                lblPages.Text = "1-" + TakeItemsCount.ToString();
                var dataGrid = salesReport.Skip(skip).Take(TakeItemsCount);
                fListSales.ItemsSource = dataGrid;

                if (salesReport.Count > TakeItemsCount)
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

                // The count and total cover every sales row, not only the page being shown.
                gSales.IsVisible = true;
                lblTrans.Text = salesReport.Count.ToString();
                lblTotal.Text = sum.ToString("c", Constants.cultureInfo);
                lblNoDatos.IsVisible = false;
            }
            else
            {
                gSales.IsVisible = false;
                lblNoDatos.IsVisible = true;
            }
        }

        /*
        * Builds and pages the report lists shown on this page, and opens a popup with a deposit's details
        * and charges. showDataGridPayments parses the JSON in strData into payments, adds each folio not
        * already present to paymentsReport, and sums the added values into the total label. It also sets
        * the first slice, the page count and the pager buttons. The four button handlers share intPage,
        * skip and totalPages. Each one pages the first non-empty report collection, checked in the order
        * transactions, transfers, sales, payments. SelectDepositDetail uses the static
        * Constants.OPEN_PAGE flag so that only one deposit lookup runs at a time.
        */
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
    

        /*
        * Builds the sales-list row template and looks up named resources for it. Each row is a grid with
        * a flexible brand column and a fixed amount column, whose labels bind by name to the row's item.
        * Its font comes from GetStaticResource, which searches page resources before application ones.
        */
        private DataTemplate CreateSalesItemTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The brand column takes whatever width the fixed 75-unit amount column leaves; a
                // 300-wide row gives it 225.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });

                var brandLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = GetStaticResource("FontRegular") as string,
                    FontSize = 11,
                    Padding = new Thickness(2, 0, 2, 0)
                };
                brandLabel.SetBinding(Label.TextProperty, "Brand_Name");
                Grid.SetColumn(brandLabel, 0);
                grid.Children.Add(brandLabel);

                var amountLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = GetStaticResource("FontRegular") as string,
                    FontSize = 11,
                    Padding = new Thickness(0, 0, 2, 0)
                };
                amountLabel.SetBinding(Label.TextProperty, "amount");
                Grid.SetColumn(amountLabel, 1);
                grid.Children.Add(amountLabel);

                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 6, 0, 6)
                };
                layout.Children.Add(grid);

                return new ViewCell { View = layout };
            });
        }

        private object GetStaticResource(string key)
        {
            object value;
            // The page dictionary is checked first, so a page key shadows an application key of
            // the same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached when neither dictionary holds the key.
            return null;
        }
    

        /*
        * Builds the row template for a list of report results, where each row is a grid of small labels
        * bound to the item's Phone, Brand, Folio, Value and T_Date properties. LoadDataTemplate lays out
        * the grid and calls CreateCellLabel once per column. Each label takes its font family from
        * GetRegularFont, which looks in the page's resources before the application's.
        */
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid and
            // labels instead of sharing views.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Four columns are fixed at 72, 44, 55 and 62 units, 233 in total, and the star
                // column for the brand gets whatever width is left after those and the grid's
                // column spacing.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(72) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(44) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(62) });

                // Only the phone label has left padding, as it sits at the row's edge; the others
                // pad on the right alone to keep a gap before the next column.
                var phoneLabel = CreateCellLabel("Phone", new Thickness(2, 0, 2, 0));
                Grid.SetColumn(phoneLabel, 0);
                grid.Children.Add(phoneLabel);

                var brandLabel = CreateCellLabel("Brand", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(brandLabel, 1);
                grid.Children.Add(brandLabel);

                var folioLabel = CreateCellLabel("Folio", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(folioLabel, 2);
                grid.Children.Add(folioLabel);

                var valueLabel = CreateCellLabel("Value", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(valueLabel, 3);
                grid.Children.Add(valueLabel);

                var dateLabel = CreateCellLabel("T_Date", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(dateLabel, 4);
                grid.Children.Add(dateLabel);

                var stack = new StackLayout { Padding = new Thickness(0, 6, 0, 6) };
                stack.Children.Add(grid);

                return new ViewCell { View = stack };
            });
        }

        Label CreateCellLabel(string path, Thickness padding)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = GetRegularFont(),
                FontSize = 11,
                Padding = padding
            };
            // The path is resolved against the cell's BindingContext, so an item without that
            // property leaves the label empty.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        string GetRegularFont()
        {
            object font;
            // A page-level FontRegular wins; if it exists but is not a string, null is returned
            // without checking the application's resources.
            if (Resources != null && Resources.TryGetValue("FontRegular", out font))
                return font as string;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("FontRegular", out font))
                return font as string;
            // Null leaves Label.FontFamily at its default, so the platform's system font is used.
            return null;
        }
    

    

        /*
        * Shows report results in a list whose row template binds each item's Reference, Product, Folio,
        * Value and T_Date into five columns; the constructor supplies the items.
        */
        public ReportResultPage(ObservableCollection<ReportResultModel> lista)
        {
            // Must run first, since it builds the XAML controls; dtgResult is null before it.
            InitializeComponent();

            // Being an ObservableCollection, later additions or removals in lista update the shown
            // rows.
            dtgResult.ItemsSource = lista;

        }
    

        /*
        * Builds one result row as a ViewCell: a four-column grid of small labels, each bound to a
        * property of the row's item, wrapped in a stack with vertical padding. The date, folio and value
        * columns have fixed widths, so the product column takes whatever width is left.
        */
		private sealed partial class PaymentRowTemplate
		{
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(67) });
				// Only this column is star-sized, so a narrower screen shrinks the product column
				// while the other columns keep their widths.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(72) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(68) });

				// The date label alone gets left padding; every label keeps 2 units on its right.
				grid.Children.Add(CreateColumnLabel("T_Date", 0, new Thickness(2.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Product", 1, new Thickness(0.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Folio", 2, new Thickness(0.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Value", 3, new Thickness(0.0, 0.0, 2.0, 0.0)));

				var stackLayout = new StackLayout
				{
					Padding = new Thickness(0.0, 6.0, 0.0, 6.0)
				};
				stackLayout.Children.Add(grid);

				var viewCell = new ViewCell
				{
					View = stackLayout
				};
				return viewCell;
			}

			private static Label CreateColumnLabel(string bindingPath, int column, Thickness padding)
			{
				var label = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					FontSize = 11,
					Padding = padding
				};
				// The path resolves against the cell's binding context, so each row shows its own
				// item's value.
				label.SetBinding(Label.TextProperty, bindingPath);
				// As a dynamic resource, the font follows whatever "FontRegular" currently
				// resolves to.
				label.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
				Grid.SetColumn(label, column);
				return label;
			}
		}
	

    

        /*
        * Builds, in code, the row template for a list of report results. Each row is a five-column grid
        * of labels bound to properties of the row's item, and the last label is tappable. The constructor
        * first loads the XAML so the named list control fListPaymentsApplied exists, then gives it a factory that the
        * list calls to create each cell. A tap on a row's deposit label goes to SelectDepositDetail,
        * declared elsewhere in this partial class, and the row's bound deposit value travels with the
        * tap.
        */
        public ReportResultPage()
        {
            // Must run before fListPaymentsApplied is used, because the named element is only assigned during
            // component initialization.
            InitializeComponent();

            // The lambda runs once for each cell the list creates, so every row gets its own grid,
            // labels and tap recognizer, and its bindings resolve against the item set as that
            // cell's binding context.
            fListPaymentsApplied.ItemTemplate = new DataTemplate(() =>
            {
                Grid det = new Grid();

                det.VerticalOptions = LayoutOptions.FillAndExpand;
                det.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The star column takes whatever the four fixed columns leave. They total
                // 71+67+55+53 = 246 units, so on a 360-unit-wide row the product column gets about
                // 114, less any column spacing.
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("71") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("67") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("55") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("53") });


                Label Product = new Label();
                Product.SetBinding(Label.TextProperty, "Product");
                Product.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                // As a dynamic resource, the font follows the "FontRegular" resource and updates
                // if that resource is replaced.
                Product.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Product.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Product.SetValue(Grid.ColumnProperty, 0);
                // Only this first column has left padding of 2, which keeps its text off the row
                // edge; the other columns pad only on the right.
                Product.SetValue(Label.PaddingProperty, new Thickness(2, 0, 2, 0));
                det.Children.Add(Product);
                Label Folio = new Label();
                Folio.SetBinding(Label.TextProperty, "Folio");
                Folio.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Folio.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Folio.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Folio.SetValue(Grid.ColumnProperty, 1);
                Folio.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Folio);
                Label Value = new Label();
                Value.SetBinding(Label.TextProperty, "Value");
                Value.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Value.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Value.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Value.SetValue(Grid.ColumnProperty, 2);
                Value.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Value);
                Label Hour = new Label();
                Hour.SetBinding(Label.TextProperty, "T_Hour");
                Hour.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Hour.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Hour.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Hour.SetValue(Grid.ColumnProperty, 3);
                Hour.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Hour);


                Label Deposit = new Label();
                Deposit.SetBinding(Label.TextProperty, "Deposit_Header");
                Deposit.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Deposit.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                // Size 10 is one below the other columns' 11 and sits in the narrowest fixed
                // column, 53 units wide.
                Deposit.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("10");
                Deposit.SetValue(Grid.ColumnProperty, 4);
                Deposit.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                // The fully opaque colour (alpha 255) sets this label apart from the plain columns
                // as the tappable one.
                Deposit.SetValue(Label.TextColorProperty, Color.FromRgba(70, 158, 222, 255));
                TapGestureRecognizer ViewDeposit = new TapGestureRecognizer();
                ViewDeposit.Tapped += SelectDepositDetail;
                // The Tapped event's arguments carry this CommandParameter, so the handler gets
                // the row item's Deposito value. This is a different property from the
                // Deposit_Header text the label shows.
                ViewDeposit.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Deposito");
                Deposit.GestureRecognizers.Add(ViewDeposit);
                det.Children.Add(Deposit);

                // Wrapping the grid lets the 6-unit top and bottom padding space rows apart
                // without changing column widths.
                StackLayout mainstk = new StackLayout();
                mainstk.Children.Add(det);
                mainstk.Padding = new Thickness(0, 6, 0, 6);

                // The template must return a Cell, and a ViewCell can host this custom layout.
                return new ViewCell
                {
                    View = mainstk
                };
            });
        }
    

        /*
        * Builds the row template for report results in code: each row is a three-column grid of small
        * labels bound to an item's Name, T_Date and T_Amount, wrapped in a vertically padded stack inside
        * a ViewCell. The label font is found by a resource lookup that checks the page's own resources
        * before the application's.
        */
        private DataTemplate CreateResultItemTemplate()
        {
            // The factory runs for each cell created, so every row gets its own grid and labels
            // instead of sharing views.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The star column takes whatever width is left after the two fixed 75-unit
                // columns; on a 360-wide row the name column gets 210.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });

                // Only the name label has padding on its left side; every label keeps 2 units on
                // its right to separate the columns.
                var nameLabel = CreateResultLabel("Name", new Thickness(2, 0, 2, 0));
                Grid.SetColumn(nameLabel, 0);
                grid.Children.Add(nameLabel);

                var dateLabel = CreateResultLabel("T_Date", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(dateLabel, 1);
                grid.Children.Add(dateLabel);

                var amountLabel = CreateResultLabel("T_Amount", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(amountLabel, 2);
                grid.Children.Add(amountLabel);

                var stack = new StackLayout { Padding = new Thickness(0, 6, 0, 6) };
                stack.Children.Add(grid);

                return new ViewCell { View = stack };
            });
        }

        private Label CreateResultLabel(string bindingPath, Thickness padding)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = FindStaticResource("FontRegular") as string,
                FontSize = 11,
                Padding = padding
            };
            // The path is resolved against the cell's BindingContext, which is the row's item.
            label.SetBinding(Label.TextProperty, bindingPath);
            return label;
        }

        /// <summary>
        /// Page resources take priority over application resources with the same key. If neither
        /// has the key, null is returned, and the label's FontFamily is then set to null, the
        /// property's default.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    

        /*
        * Builds the cell shown for one report row: a ViewCell holding a StackLayout that pads a
        * three-column Grid of labels bound to Father_Name, T_Date and T_Amount. LoadDataTemplate lays out
        * the columns and asks CreateLabel for each label, and CreateLabel gets its font from
        * FindFontFamily. Each call builds new views, so rows never share label or grid objects.
        */
            
            private sealed partial class ReportRowTemplate {
                internal object[] parentValues;

                internal object LoadDataTemplate() {
                    var grid = new global::Xamarin.Forms.Grid {
                        VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand
                    };
                    // The star column takes whatever width the two 75-unit columns leave, e.g. a
                    // 360-wide row gives the name 360 − 150 = 210.
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(75) });
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(75) });

                    // The column indexes 0, 1 and 2 must follow the order of the definitions
                    // above; only the name label is padded on its left too.
                    grid.Children.Add(CreateLabel("Father_Name", 0, new global::Xamarin.Forms.Thickness(2, 0, 2, 0)));
                    grid.Children.Add(CreateLabel("T_Date", 1, new global::Xamarin.Forms.Thickness(0, 0, 2, 0)));
                    grid.Children.Add(CreateLabel("T_Amount", 2, new global::Xamarin.Forms.Thickness(0, 0, 2, 0)));

                    var stackLayout = new global::Xamarin.Forms.StackLayout {
                        // The 6 units above and below separate rows, since the grid itself has no
                        // padding.
                        Padding = new global::Xamarin.Forms.Thickness(0, 6, 0, 6)
                    };
                    stackLayout.Children.Add(grid);

                    return new global::Xamarin.Forms.ViewCell {
                        View = stackLayout
                    };
                }

                /// <summary>
                /// The binding carries only a path, so it resolves against the cell's
                /// BindingContext.
                /// </summary>
                private global::Xamarin.Forms.Label CreateLabel(string bindingPath, int column, global::Xamarin.Forms.Thickness padding) {
                    var label = new global::Xamarin.Forms.Label {
                        HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start,
                        FontFamily = FindFontFamily("FontRegular"),
                        FontSize = 11,
                        Padding = padding
                    };
                    label.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding(bindingPath));
                    global::Xamarin.Forms.Grid.SetColumn(label, column);
                    return label;
                }

                /// <summary>
                /// Searches parentValues in order, then the current Application, returning the
                /// first match. It returns null if the key is absent or its value is not a string,
                /// which leaves the label on the default font.
                /// </summary>
                private string FindFontFamily(string key) {
                    object value;
                    if (parentValues != null) {
                        foreach (var parent in parentValues) {
                            global::Xamarin.Forms.ResourceDictionary resources = null;
                            // Parents that are neither a VisualElement nor an Application are
                            // passed over.
                            if (parent is global::Xamarin.Forms.VisualElement element)
                                resources = element.Resources;
                            else if (parent is global::Xamarin.Forms.Application application)
                                resources = application.Resources;
                            if (resources != null && resources.TryGetValue(key, out value))
                                return value as string;
                        }
                    }
                    // Reached when no parent resource holds the key.
                    var current = global::Xamarin.Forms.Application.Current;
                    if (current != null && current.Resources != null && current.Resources.TryGetValue(key, out value))
                        return value as string;
                    return null;
                }
            }
    }
}
