/*
 * Shows report results in a list whose row template binds each item's Reference, Product, Folio,
 * Value and T_Date into five columns; the constructor supplies the items.
 */
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.Models;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.DataGrid.Converters;
using System.Collections.ObjectModel;
using System.Security.Cryptography;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{    
    public partial class ReportResultPage : ContentPage
    {
        public ReportResultPage(ObservableCollection<ReportResultModel> lista)
        {
            // Must run first, since it builds the XAML controls; dtgResult is null before it.
            InitializeComponent();

            // Being an ObservableCollection, later additions or removals in lista update the shown
            // rows.
            dtgResult.ItemsSource = lista;

        }
    }
}
