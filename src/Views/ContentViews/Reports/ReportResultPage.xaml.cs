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
    }
}
