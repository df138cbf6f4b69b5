/*
 * Shows a popup that lets the user pick one entry from a list built from the caller's data and
 * hands the pick back through the shared Constants.TCSJSONLISTVIEW. The constructor reads
 * strSource as JSON in a shape chosen by strPage, or adds fixed entries, and fills one of two
 * lists. If ListProducts has entries it is shown in fList; otherwise the order rows are shown in
 * fListOriflame. A tap completes the shared task with the tapped item, and Cancel or any other
 * close completes it with null. The shared Constants.RESPONSE flag is reset on creation so
 * that only the first response counts.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using XamarinTordaRioApp.AppCode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Models;
using Newtonsoft.Json;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewDialog : Rg.Plugins.Popup.Pages.PopupPage
    {
        private ApiService apiService;

        /// <summary>
        /// Rows for fList: itemText is what the user sees and itemValue is what the caller reads
        /// back, sometimes several fields joined with "|".
        /// </summary>
        private List<ListProducts> ListProducts = new List<ListProducts>();
        /// <summary>
        /// Order rows for fListOriflame, which is shown only when ListProducts ends up empty.
        /// </summary>
        private List<ListAccountsOriflame> ListAccountsOriflames = new List<ListAccountsOriflame>();

        // strPage tells which page opens the dialog (e.g. TAEPage, ServicesPage, RedesPeajePage), strCode filters the products of TAE and Redes de Peaje
        public ListViewDialog(string strSource, string strPage, string strCode, bool swShowFind = false)
        {

            InitializeComponent();
            apiService = new ApiService();
            // Cleared here so the first tap or Cancel in this dialog can complete the shared task.
            Constants.RESPONSE = false;

            if (swShowFind)
            {
                // The search frame is hidden by default in the XAML and appears only when the
                // caller asks for it.
                fSearch.IsVisible = true;
            }
            

            if (strPage.Equals("TAEPage"))
            {
                // Only entries whose code equals strCode are kept; value is parsed as a number and
                // shown as currency in Constants.cultureInfo, while product is returned.
                foreach (var JSON in JsonConvert.DeserializeAnonymousType(strSource, new[] { new { product = "", value = "", code = "" } }).ToList())
                {
                    if(JSON.code == strCode)
                    {
                        ListProducts.Add(new Models.ListProducts { itemValue = JSON.product.ToString(), itemText = Convert.ToDouble(JSON.value.Split(' ')[0]).ToString("c", Constants.cultureInfo) });
                    }                   
                }
            }
            else if (strPage.Equals("ServicesPage"))
            {
                foreach (var JSON in JsonConvert.DeserializeAnonymousType(strSource, new[] { new { product = "", sptID = "", fee = 0d, name = "" } }).ToList())
                {
                    // itemValue packs product, sptID and fee, so product "A", sptID "7" and fee
                    // 12.5 give "A|7|12.5" (the fee is written in Constants.cultureInfo, the
                    // culture the page parses it back with).
                    ListProducts.Add(new Models.ListProducts { itemValue = JSON.product.ToString() + "|" + JSON.sptID.ToString() + "|" + JSON.fee.ToString(Constants.cultureInfo), itemText = JSON.name });
                }
            }
            else if (strPage.Equals("OriflameItems"))
            {
                foreach (var JSON in JsonConvert.DeserializeAnonymousType(strSource, new[] { new { pedido = "", monto = "", fecha = "" } }).ToList())
                {
                    // itemValue keeps the raw order, amount and date strings joined by "|"; only
                    // the display fields are formatted, with the date parsed and shown as
                    // dd/MM/yyyy.
                    ListAccountsOriflames.Add(new Models.ListAccountsOriflame { itemValue = JSON.pedido.ToString() + "|" + JSON.monto.ToString() + "|" + JSON.fecha.ToString(), itemAmount = Convert.ToDouble(JSON.monto, Constants.cultureInfo).ToString("c", Constants.cultureInfo), itemAccount = "Pedido: " + JSON.pedido, itemDate = "Fecha: " + Convert.ToDateTime(JSON.fecha).ToString("dd/MM/yyyy") });
                }
            }
            else if (strPage.Equals("RedesPeajePage"))
            {
                // Validar que sea por el producto
                foreach (var JSON in JsonConvert.DeserializeAnonymousType(strSource, new[] { new { product = "", code = "", fee = 0d, value = "" } }).Where(c => c.code == strCode).ToList())
                {
                    // Entries are already filtered by strCode; itemValue is "product|fee", the fee
                    // written in Constants.cultureInfo, and the text is the value as currency.
                    ListProducts.Add(new Models.ListProducts { itemValue = JSON.product.ToString() +"|" + JSON.fee.ToString(Constants.cultureInfo), itemText = Convert.ToDouble(JSON.value).ToString("c", Constants.cultureInfo) });
                }
            }
            else if (strPage.Equals("TransactionsPage"))
            {
                // Fixed entries appear in the order they are added; the caller gets back the
                // itemValue code, such as "14" for the third entry.
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_TAE_VALUE, itemValue = "1" });
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_SERVICES_VALUE, itemValue = "2" });
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_VELRATRA_VALUE, itemValue = "14" });
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_REDES_PEAJE_VALUE, itemValue = "5" });
            }
            else if (strPage.Equals("PaymentsPage"))
            {
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_PENDINGS_VALUE, itemValue = "1" });
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_APPLIED_VALUE, itemValue = "2" });
            }
            else if (strPage.Equals("GetTicketPage"))
            {
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_TAE_VALUE, itemValue = "1" });
                ListProducts.Add(new Models.ListProducts { itemText = Dictionary.LABEL_SERVICES_VALUE, itemValue = "2" });
            }
            else if (strPage.Equals("PrintPage"))
            {
                // strSource is a JSON array of strings; each string is both shown and returned.
                foreach (var JSON in JsonConvert.DeserializeObject<List<string>>(strSource).ToList())
                {
                    ListProducts.Add(new Models.ListProducts { itemValue = JSON.ToString(), itemText = JSON.ToString() });
                }
            }

            // Any product row selects fList; otherwise the order list is shown, even when it is
            // empty too.
            if (ListProducts.Count > 0)
            {
                fList.IsVisible = true;
                fListOriflame.IsVisible = false;
                fList.ItemsSource = ListProducts;
                fList.ItemTapped += async (s, e) =>
                {
                    if (e.Item != null)
                    {
                        // Only the first tap or Cancel passes this check; later taps while the
                        // popup closes do nothing.
                        if (!Constants.RESPONSE)
                        {
                            Constants.RESPONSE = true;

                            var item = e.Item as ListProducts;
                            
                            // Regresamos el objeto
                            await PopupNavigation.Instance.PopAsync(true);
                            // The popup is removed before the result is set, so a caller awaiting
                            // the task resumes after the popup is gone.
                            Constants.TCSJSONLISTVIEW.SetResult(item);
                        }
                        
                    }
                };
            }
            else 
            {
                fListOriflame.IsVisible = true;
                fList.IsVisible = false;
                // Sorting is by the text "Pedido: ...", so "Pedido: 10" comes before "Pedido: 9".
                fListOriflame.ItemsSource = ListAccountsOriflames.OrderBy(x => x.itemAccount);
                fListOriflame.ItemTapped += async (s, e) =>
                {
                    if (e.Item != null)
                    {
                        if (!Constants.RESPONSE)
                        {
                            Constants.RESPONSE = true;

                            var item = e.Item as ListAccountsOriflame;

                            // Regresamos el objeto
                            await PopupNavigation.Instance.PopAsync(true);
                            Constants.TCSJSONLISTVIEW.SetResult(item);
                        }
                    }
                };
            }

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await InitialiceLabels();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the shared open-page flag whichever way the popup closed.
            Constants.OPEN_PAGE = false;
            // Closed without a tap or Cancel (back button): the caller gets null, as for Cancel.
            if (!Constants.RESPONSE)
            {
                Constants.RESPONSE = true;
                Constants.TCSJSONLISTVIEW.SetResult(null);
            }
        }

        private async System.Threading.Tasks.Task InitialiceLabels()
        {
            // Replaces the default texts from the XAML with the app's dictionary labels.
            fTitle.Text = Dictionary.LABEL_SELECT_VALUE;
            fSearchText.Placeholder = Dictionary.LABEL_SEARCH_LISTVIEW_VALUE;
            fCancel.Text = Dictionary.LABEL_BUTTON_CANCEL_VALUE;
        }

        // Method for set the tcs result when the modal is closed
        private void fCancel_Clicked(object sender, EventArgs e)
        {
            if (!Constants.RESPONSE)
            {
                // A null result tells the caller that nothing was chosen.
                Constants.RESPONSE = true;
                PopupNavigation.Instance.PopAsync(true);
                Constants.TCSJSONLISTVIEW.SetResult(null);
            }
        }

        // Method for filter the list by the typed text
        private void fSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both sides are lowercased for a case-insensitive substring match. The filter runs
            // again on the full ListProducts at each change, so deleting characters widens the
            // list, and empty text shows every item.
            var keyboard = fSearchText.Text.ToLower(); 
           
            fList.ItemsSource = ListProducts.Where(x => x.itemText.ToLower().Contains(keyboard));
        }
    }
}
