/*
 * Builds a two-step cash-withdrawal form in code and drives it with button handlers. In the first
 * step the clerk enters the amount and reference, by hand or by scanning a barcode, and leaving
 * the amount field computes the fee. Next hides the input grids and shows the payment-order
 * summary with Confirm and Cancel, and Regresar returns to input. Confirm sends the payment only
 * after the transaction data is obtained. A full-page overlay is resized when the page's Width
 * changes, and its visibility is bound to an IsBusy path.
 */
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Renderers;
using XamarinTordaRioApp.Services;
using XamarinTordaRioApp.Utils;
using ZXing.Net.Mobile.Forms;

namespace XamarinTordaRioApp.Views.ContentViews.OtherServices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TokaPage : ContentPage
    {
        private ToolbarItem btnClear;
        private Entry etyBrandText;
        private Entry etySptId;
        private Entry etyFee;
        private Entry etyBrandCode;
        private Entry etyProductCode;
        private Entry etyTokaType;
        private Entry etyIdentifyData;
        private Label lblOtherServices;
        private Button btnAtras;
        private ScrollView slVentaToka;
        private Label lblService;
        private Grid gdUser;
        private BackgroundEntryEffect etyName;
        private Grid gdProxy;
        private BackgroundEntryEffect etyProxy;
        private Image imgBarcode;
        private Grid gdAmount;
        private BackgroundEntryEffect etyAmount;
        private Grid gdIdentify;
        private BackgroundEntryEffect etyIdentify;
        private StackLayout slDataCashOut;
        private StackLayout slTitle;
        private Label lblTitleOrder;
        private Grid gdName;
        private Label lblName;
        private Grid gdAmountLabel;
        private Label lblAmountLabel;
        private Label lblAmount;
        private Grid gdComision;
        private Label lblComisionLabel;
        private Label lblComisionToka;
        private Grid gdTotal;
        private Label lblTotalLabel;
        private Label lblTotalToka;
        private StackLayout slTotals;
        private Label lblComision;
        private Label lblTotal;
        private Button btnNext;
        private Button btnSend;
        private Button btnCancel;
        private Label lblSaldo;
        private ContentView bgLayer;
        private StackLayout frameLayer;

        ApiService apiService;
        DialogService dialogService;
        string strData;
        /// <summary>
        /// Fee of the cash-out product, kept apart from etyFee because CleanEntries empties that
        /// entry.
        /// </summary>
        double dbProductFee;
        const int ENTRY_MAX_CHARACTERS_TOKAS_QUANTITY = 8;

        public TokaPage()
        {
            // Subscribed before InitializeComponent; the handler reads bgLayer, which already
            // exists by the time layout first sets Width.
            this.PropertyChanged += OnPageSizeChanged;
            InitializeComponent();
        }

        /// <summary>
        /// Receives the tapped tile's id, as the sibling pages do, and loads the cash-out product
        /// into the hidden entries that the payment reads.
        /// </summary>
        public TokaPage(string strDataToka) : this()
        {
            // The busy overlay's IsVisible bindings follow the page's own IsBusy.
            BindingContext = this;
            apiService = new ApiService();
            dialogService = new DialogService();
            strData = strDataToka;

            string strProducts = apiService.GetProductsSaleType(SubProductTypes.TokaCashOut).Result;
            if (!string.IsNullOrEmpty(strProducts))
            {
                var product = JsonConvert.DeserializeAnonymousType(strProducts, new[] { new { productName = "", fee = 0.0, product = "", code = "", brand = "" } }).First();
                lblService.Text = product.productName;
                etyBrandText.Text = product.brand;
                etyBrandCode.Text = product.code;
                etyProductCode.Text = product.product;
                dbProductFee = product.fee;
            }
        }

        /// <summary>
        /// Clears the form only after the clerk agrees; btnCancel is wired to this same handler.
        /// </summary>
        async void btnClear_Clicked(object sender, System.EventArgs e)
        {
            bool choice = await DisplayAlert("! Atencion ¡", "Esta seguro de limpiar formulario", "Si", "No");
            if (choice)
            {
                CleanEntries();
            }
        }

        /// <summary>
        /// etyName, etyBrandText, etyBrandCode and etyProductCode are left untouched.
        /// </summary>
        public void CleanEntries()
        {
            etyAmount.Text = "";
            etyFee.Text = "";
            etyIdentify.Text = "";
            etyIdentifyData.Text = "";
            etyProxy.Text = "";
            etySptId.Text = "";
            etyTokaType.Text = "";
        }

        /// <summary>
        /// Puts the page back in the input step each time it appears: overlay flag cleared, Next
        /// and the amount grid shown, Send, Cancel and the summary hidden.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = "TordaRio";
            IsBusy = false;
            btnAtras.IsVisible = false;
            ChangeControl(btnNext, true);
            ChangeControl(btnSend, false);
            ChangeControl(btnCancel, false);
            slDataCashOut.IsVisible = false;
            gdAmount.IsVisible = true;
            etyName.Text = UserConf.UserInfo.User_Name;
        }

        /// <summary>
        /// Only Width changes resize the overlay, and Height is read at that same moment.
        /// </summary>
        private void OnPageSizeChanged(object _sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Width")
            {
                bgLayer.HeightRequest = Height;
                bgLayer.WidthRequest = Width;
            }
        }

        private async void imgBarcode_Tapped(object sender, EventArgs e)
        {
            bool permisos = await Permissions.CheckPermissions(Permission.Camera) == PermissionStatus.Granted;
            if (permisos)
            {
                var scanPage = new ZXingScannerPage();
                // The result callback is marshalled to the main thread because it changes entries
                // and navigates.
                scanPage.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Scanning stops before the pop so no further results are raised while the
                    // scanner page closes.
                    scanPage.IsScanning = false;
                    await Navigation.PopAsync();
                    string barCode = result.Text;
                    BarCodeReader bcReader = new BarCodeReader(barCode);
                    BarCode bCode = bcReader.ReadBarCode();
                    // The scanned reference goes to the hidden etySptId, not to etyProxy; writing
                    // the amount text raises etyAmount_TextChanged.
                    etySptId.Text = bCode.Reference;
                    etyAmount.Text = bCode.Amount.ToString();
                    if (IsValidDataCashOut())
                    {
                        ChangeControl(btnNext, true);
                    }
                    else
                    {
                        await DisplayAlert("", "Datos obtenidos de codigo de barras incorrectos", "OK");
                    }

                });
                await Navigation.PushAsync(scanPage);
            }
        }

        private void etyAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            StringLengthThingyTextChangedHelper(sender, e, ENTRY_MAX_CHARACTERS_TOKAS_QUANTITY);
        }

        private void etyAmount_Unfocused(object sender, FocusEventArgs e)
        {
            // An entry never written to keeps a null Text, so leaving an untouched field skips the
            // fee; an empty string still reaches CalculateFee.
            if (etyAmount.Text != null)
            {
                CalculateFee();
                if (IsValidDataCashOut())
                {
                    ChangeControl(btnNext, true);
                }
            }
        }

        /// <summary>
        /// Undoes btnNext_Clicked after confirmation: the summary and back button are hidden, Next
        /// is shown, and the amount and identifier grids come back.
        /// </summary>
        async void btnAtras_Clicked(object sender, EventArgs e)
        {
            bool choice = await DisplayAlert("¡ Atencion !", "¿Seguro que desea trocar datos?", "Si", "No");
            if (choice)
            {
                slDataCashOut.IsVisible = false;
                btnSend.IsVisible = false;
                btnAtras.IsVisible = false;

                ChangeControl(btnNext, true);
                ChangeControl(btnSend, false);
                ChangeControl(btnCancel, false);

                gdAmount.IsVisible = true;
                gdIdentify.IsVisible = true;
            }
        }

        /// <summary>
        /// Input grids are hidden here, so the amount can't be edited while the summary is shown.
        /// </summary>
        async void btnNext_Clicked(object sender, EventArgs args)
        {
            bool choice = await DisplayAlert("¡ Atencion !", "¿Seguro que quiere continuar?", "Si", "No");
            if (choice)
            {
                btnAtras.IsVisible = true;
                slDataCashOut.IsVisible = true;
                btnSend.IsVisible = true;

                ChangeControl(btnNext, false);
                ChangeControl(btnSend, true);
                ChangeControl(btnCancel, true);

                gdAmount.IsVisible = false;
                gdIdentify.IsVisible = false;
            }
        }

        async void btnSend_Clicked(object sender, EventArgs e)
        {
            bool choice = await DisplayAlert("¡ Atencion !", "¿Seguro que quiere confirmar?", "Si", "No");
            if (choice)
            {
                // The payment is attempted only when ObtainedTransactionInformation returns true.
                if (ObtainedTransactionInformation())
                {
                    MakeCacheOutPayment();
                }
            }
        }

        private void ChangeControl(Button element, Boolean visible)
        {
            element.IsVisible = visible;
        }

        /// <summary>
        /// A scanned reference sits in etySptId and a typed one in etyProxy; the scanned one wins.
        /// </summary>
        private string GetReference()
        {
            return string.IsNullOrEmpty(etySptId.Text) ? etyProxy.Text : etySptId.Text;
        }

        private double GetAmount()
        {
            double dbAmount;
            double.TryParse(etyAmount.Text, NumberStyles.Number, Constants.cultureInfo, out dbAmount);
            return dbAmount;
        }

        /// <summary>
        /// The data can be sent when there is a reference and a positive amount.
        /// </summary>
        private bool IsValidDataCashOut()
        {
            return !string.IsNullOrEmpty(GetReference()) && GetAmount() > 0;
        }

        /// <summary>
        /// Keeps the entry at no more than intMax characters by undoing the change that passes it.
        /// </summary>
        private void StringLengthThingyTextChangedHelper(object sender, TextChangedEventArgs e, int intMax)
        {
            if (e.NewTextValue != null && e.NewTextValue.Length > intMax)
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Fills the payment-order summary: the product fee is taken from the amount withdrawn, so
        /// the total delivered is amount less fee.
        /// </summary>
        private void CalculateFee()
        {
            double dbAmount = GetAmount();
            etyFee.Text = dbProductFee.ToString(Constants.cultureInfo);
            lblName.Text = etyName.Text;
            lblAmount.Text = dbAmount.ToString("c", Constants.cultureInfo);
            lblComisionToka.Text = dbProductFee.ToString("c", Constants.cultureInfo);
            lblTotalToka.Text = (dbAmount - dbProductFee).ToString("c", Constants.cultureInfo);
            lblComision.Text = "Comisión: " + dbProductFee.ToString("c", Constants.cultureInfo);
            lblTotal.Text = "Total: " + (dbAmount - dbProductFee).ToString("c", Constants.cultureInfo);
        }

        /// <summary>
        /// Puts the form's data in UserConf.newSaleTokaServices, which OtherServicesTokaCashOut
        /// sends; false when the data is not valid.
        /// </summary>
        private bool ObtainedTransactionInformation()
        {
            if (!IsValidDataCashOut())
            {
                return false;
            }
            CalculateFee();
            double dbAmount = GetAmount();
            UserConf.newSaleTokaServices = new SaleTokaServices
            {
                strReference = GetReference(),
                strName = etyName.Text,
                strUser = UserConf.Login,
                dbAmount = dbAmount,
                dbSubTotal = dbAmount - dbProductFee,
                strProductCode = etyProductCode.Text,
                dbFee = dbProductFee
            };
            return true;
        }

        /// <summary>
        /// Sends the cash-out and shows the result; on success the form is emptied and the input
        /// step comes back.
        /// </summary>
        private async void MakeCacheOutPayment()
        {
            IsBusy = true;
            TransactionResponse transaction = await apiService.OtherServicesTokaCashOut();
            IsBusy = false;

            string strTicket = apiService.GetCodeDescription(transaction.responseCode);
            if (strTicket.Contains("Error"))
            {
                await dialogService.ShowAlertPopup(strTicket, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
            }
            else
            {
                CleanEntries();
                slDataCashOut.IsVisible = false;
                btnAtras.IsVisible = false;
                ChangeControl(btnNext, true);
                ChangeControl(btnSend, false);
                ChangeControl(btnCancel, false);
                gdAmount.IsVisible = true;

                await dialogService.ShowTicketPopup(Dictionary.LABEL_FOLIO_VALUE + ": " + transaction.providerFolio, transaction.providerFolio, etyBrandCode.Text);
            }
        }

        /// <summary>
        /// A scanned code carries the reference and the amount separated by '|', the way the app
        /// packs its own codes; an amount that is missing or not a number reads as 0.
        /// </summary>
        private class BarCodeReader
        {
            readonly string strCode;

            public BarCodeReader(string strCode)
            {
                this.strCode = strCode ?? string.Empty;
            }

            public BarCode ReadBarCode()
            {
                string[] strValues = strCode.Split('|');
                decimal dcmAmount = 0;
                if (strValues.Length > 1)
                {
                    decimal.TryParse(strValues[1], NumberStyles.Number, Constants.cultureInfo, out dcmAmount);
                }
                return new BarCode { Reference = strValues[0], Amount = dcmAmount };
            }
        }

        private class BarCode
        {
            public string Reference { get; set; }
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// mainGrid holds the hidden entries, which carry values that are never shown, then the
        /// header and scrollable form, then bgLayer and frameLayer. Because these are later
        /// children in the same Grid cell, they draw above the form. btnNext and btnSend share form
        /// row 6, and the handlers show at most one of them at a time. gdIdentify, slTotals and
        /// lblSaldo start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            btnClear = new ToolbarItem
            {
                Text = "",
                Icon = "",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            btnClear.Clicked += btnClear_Clicked;
            ToolbarItems.Add(btnClear);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            etyBrandText = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyBrandText);
            etySptId = new Entry { IsVisible = false };
            mainGrid.Children.Add(etySptId);
            etyFee = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyFee);
            etyBrandCode = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyBrandCode);
            etyProductCode = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyProductCode);
            etyTokaType = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyTokaType);
            etyIdentifyData = new Entry { IsVisible = false };
            mainGrid.Children.Add(etyIdentifyData);

            var contentGrid = new Grid { RowSpacing = 0 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header bar
            var slHeader = new StackLayout();
            Grid.SetRow(slHeader, 0);
            slHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "MainBackgroundColor");

            var gdHeader = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
            gdHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lblOtherServices = new Label
            {
                Text = "Otros Servicios",
                Style = (Style)Application.Current.Resources["TitleContentLabel"],
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(lblOtherServices, 0);
            gdHeader.Children.Add(lblOtherServices);

            btnAtras = new Button
            {
                Text = "Regresar",
                HeightRequest = 30,
                Style = (Style)Application.Current.Resources["ButtonTransparentStyle"],
                Image = "alertas_regresar.png",
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0),
                IsVisible = false,
                Margin = new Thickness(0, 0, 20, 0)
            };
            Grid.SetColumn(btnAtras, 1);
            btnAtras.Clicked += btnAtras_Clicked;
            gdHeader.Children.Add(btnAtras);

            slHeader.Children.Add(gdHeader);
            contentGrid.Children.Add(slHeader);

            // Scrollable form
            slVentaToka = new ScrollView();
            Grid.SetRow(slVentaToka, 1);

            var gdScroll = new Grid { RowSpacing = 0 };
            gdScroll.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            gdScroll.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var slService = new StackLayout { Padding = new Thickness(20) };
            Grid.SetRow(slService, 0);
            slService.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundColor");

            lblService = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)Application.Current.Resources["TitleLabel"],
                FontSize = 20
            };
            slService.Children.Add(lblService);
            gdScroll.Children.Add(slService);

            var gdForm = new Grid
            {
                RowSpacing = 10,
                Margin = new Thickness(0, 20, 0, 0)
            };
            Grid.SetRow(gdForm, 1);
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gdForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // User
            gdUser = new Grid { Margin = new Thickness(30, 0, 30, 0) };
            Grid.SetRow(gdUser, 0);
            gdUser.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdUser.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            etyName = new BackgroundEntryEffect { Placeholder = "Usuario" };
            Grid.SetColumn(etyName, 0);
            gdUser.Children.Add(etyName);
            gdForm.Children.Add(gdUser);

            // Reference and barcode
            gdProxy = new Grid { Margin = new Thickness(30, 0, 30, 0) };
            Grid.SetRow(gdProxy, 1);
            gdProxy.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdProxy.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            etyProxy = new BackgroundEntryEffect { Placeholder = "Referencia" };
            Grid.SetColumn(etyProxy, 0);
            gdProxy.Children.Add(etyProxy);
            imgBarcode = new Image
            {
                Source = "alertas_barcode.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill,
                HeightRequest = 30
            };
            Grid.SetColumn(imgBarcode, 1);
            var tapBarcode = new TapGestureRecognizer();
            tapBarcode.Tapped += imgBarcode_Tapped;
            imgBarcode.GestureRecognizers.Add(tapBarcode);
            gdProxy.Children.Add(imgBarcode);
            gdForm.Children.Add(gdProxy);

            // Amount
            gdAmount = new Grid { Margin = new Thickness(30, 0, 30, 0) };
            Grid.SetRow(gdAmount, 2);
            gdAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdAmount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            etyAmount = new BackgroundEntryEffect
            {
                Placeholder = "Monto",
                Keyboard = Keyboard.Numeric
            };
            Grid.SetColumn(etyAmount, 0);
            etyAmount.TextChanged += etyAmount_TextChanged;
            etyAmount.Unfocused += etyAmount_Unfocused;
            gdAmount.Children.Add(etyAmount);
            gdForm.Children.Add(gdAmount);

            // Identifier
            gdIdentify = new Grid
            {
                Margin = new Thickness(30, 0, 30, 0),
                IsVisible = false
            };
            Grid.SetRow(gdIdentify, 3);
            gdIdentify.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdIdentify.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            etyIdentify = new BackgroundEntryEffect { Placeholder = "Identificador" };
            Grid.SetColumn(etyIdentify, 0);
            gdIdentify.Children.Add(etyIdentify);
            gdForm.Children.Add(gdIdentify);

            // Payment order summary
            slDataCashOut = new StackLayout { IsVisible = false };
            Grid.SetRow(slDataCashOut, 4);

            slTitle = new StackLayout { Margin = new Thickness(30, 0, 30, 0) };
            lblTitleOrder = new Label
            {
                Text = "**** Order de Pago ****",
                Style = (Style)Application.Current.Resources["TitleLabel"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            slTitle.Children.Add(lblTitleOrder);
            slDataCashOut.Children.Add(slTitle);

            gdName = new Grid { Margin = new Thickness(30, 0, 30, 0) };
            gdName.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdName.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lblName = new Label();
            Grid.SetColumn(lblName, 0);
            gdName.Children.Add(lblName);
            slDataCashOut.Children.Add(gdName);

            gdAmountLabel = new Grid { Margin = new Thickness(30, 20, 30, 0) };
            gdAmountLabel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gdAmountLabel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lblAmountLabel = new Label { Text = "Monto a retirar:" };
            Grid.SetColumn(lblAmountLabel, 0);
            gdAmountLabel.Children.Add(lblAmountLabel);
            lblAmount = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(lblAmount, 1);
            gdAmountLabel.Children.Add(lblAmount);
            slDataCashOut.Children.Add(gdAmountLabel);

            gdComision = new Grid { Margin = new Thickness(30, 0, 30, 0) };
            gdComision.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gdComision.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lblComisionLabel = new Label { Text = "Comisión por retiro:" };
            Grid.SetColumn(lblComisionLabel, 0);
            gdComision.Children.Add(lblComisionLabel);
            lblComisionToka = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(lblComisionToka, 1);
            gdComision.Children.Add(lblComisionToka);
            slDataCashOut.Children.Add(gdComision);

            slDataCashOut.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                HeightRequest = 1,
                Margin = new Thickness(20, 20, 20, 0)
            });

            gdTotal = new Grid { Margin = new Thickness(30, 10, 30, 0) };
            gdTotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gdTotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lblTotalLabel = new Label { Text = "Total de entrega:" };
            Grid.SetColumn(lblTotalLabel, 0);
            lblTotalLabel.SetDynamicResource(VisualElement.StyleProperty, "TitleLabel");
            gdTotal.Children.Add(lblTotalLabel);
            lblTotalToka = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(lblTotalToka, 1);
            lblTotalToka.SetDynamicResource(VisualElement.StyleProperty, "TitleLabel");
            gdTotal.Children.Add(lblTotalToka);
            slDataCashOut.Children.Add(gdTotal);

            gdForm.Children.Add(slDataCashOut);

            // Totals
            slTotals = new StackLayout
            {
                IsVisible = false,
                Margin = new Thickness(20, 0, 20, 0)
            };
            Grid.SetRow(slTotals, 5);
            slTotals.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                HeightRequest = 1
            });

            var gdTotals = new Grid();
            gdTotals.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gdTotals.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lblComision = new Label
            {
                Text = "Comisión: $0.00",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 18
            };
            Grid.SetColumn(lblComision, 0);
            gdTotals.Children.Add(lblComision);
            lblTotal = new Label
            {
                Text = "Total: $0.00",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                FontSize = 18
            };
            Grid.SetColumn(lblTotal, 1);
            lblTotal.SetDynamicResource(VisualElement.StyleProperty, "TitleLabel");
            gdTotals.Children.Add(lblTotal);
            slTotals.Children.Add(gdTotals);
            gdForm.Children.Add(slTotals);

            // Buttons
            btnNext = new Button
            {
                Margin = new Thickness(50, 0, 50, 0),
                IsVisible = false,
                Text = "Siguiente",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(btnNext, 6);
            btnNext.Clicked += btnNext_Clicked;
            gdForm.Children.Add(btnNext);

            btnSend = new Button
            {
                Margin = new Thickness(50, 0, 50, 0),
                IsVisible = false,
                Text = "Confirmar",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(btnSend, 6);
            btnSend.Clicked += btnSend_Clicked;
            gdForm.Children.Add(btnSend);

            btnCancel = new Button
            {
                Margin = new Thickness(50, 0, 50, 0),
                IsVisible = false,
                Text = "Cancelar",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)Application.Current.Resources["PopupButtonCancel"]
            };
            Grid.SetRow(btnCancel, 7);
            btnCancel.Clicked += btnClear_Clicked;
            gdForm.Children.Add(btnCancel);

            lblSaldo = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                Text = "",
                IsVisible = false
            };
            Grid.SetRow(lblSaldo, 8);
            gdForm.Children.Add(lblSaldo);

            gdScroll.Children.Add(gdForm);
            slVentaToka.Content = gdScroll;
            contentGrid.Children.Add(slVentaToka);
            mainGrid.Children.Add(contentGrid);

            // Busy overlay
            bgLayer = new ContentView();
            bgLayer.SetDynamicResource(VisualElement.BackgroundColorProperty, "BusyIndicatorBackgroundColor");
            bgLayer.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            mainGrid.Children.Add(bgLayer);

            frameLayer = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            frameLayer.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            frameLayer.Children.Add(new ProgressPage());
            mainGrid.Children.Add(frameLayer);

            Content = mainGrid;
        }

    }
}
