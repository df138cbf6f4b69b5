/*
 * Builds a payments screen that fetches the products for the two QR sub-product types, orders them
 * by a configured priority list and lays each one out as a tappable tile in a three-column grid.
 * The constructor fills the grid first and then sets the label texts. Each tile carries its
 * product data packed into its AutomationId. The tap handler splits that data back apart and, if
 * channel notifications are enabled, opens one of two QR payment pages. The back button is
 * intercepted so that a yes/no question is shown instead of leaving directly.
 */
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.IO;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentsPage : ContentPage
    {

        #region Attributtes

        /// <summary>
        /// Service helpers created in the constructor and used by the loading, tap and back
        /// handlers.
        /// </summary>
        NavigationService navigationService;
        ApiService apiService;
        DialogService dialogService;
        /// <summary>
        /// Raw JSON text returned by the product request. A null or empty value shows the
        /// no-services message instead of the grid.
        /// </summary>
        private string strListProducts;
        #endregion
        #region Constructor
        public PaymentsPage()
        {
            InitializeComponent();

            // Makes the page its own binding source, so the IsBusy bindings on the busy overlay in
            // the XAML read this page's IsBusy property.
            this.BindingContext = this;

            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();

            // Products are loaded and the grid is built before the label texts are set. Neither
            // call blocks the UI thread.
            _ = FillProductBrands();

            _ = InitializeControls();
        }
        #endregion

        #region Methods
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constants.ACTUAL_PAGE = "MainPage";
        }

        /// <summary>
        /// Replaces the default label texts from the XAML with values from the app dictionary.
        /// </summary>
        async Task InitializeControls()
        {
            lblPayments.Text = XamarinTordaRioApp.AppCode.Dictionary.LABEL_PAYMENTS_VALUE;
            lblServicesNo.Text = XamarinTordaRioApp.AppCode.Dictionary.LABEL_NO_SERVICES_VALUE;
        }

        async Task FillProductBrands()
        {

            try
            {

                // The grid is filled only while it has no children, so running this again on the
                // same page instance adds no duplicate tiles.
                if (gdCompanys.Children.Count == 0)
                {


                    strListProducts = await apiService.GetProductsSaleType(new SubProductTypes[] {
                        SubProductTypes.PaymentQR,
                        SubProductTypes.PaymentQRWellario
                    });

                    if (!string.IsNullOrEmpty(strListProducts))
                    {
                        lblNoServicios.IsVisible = false;
                        gdCompanys.IsVisible = true;

                        // Single-element array used only as a type template, so
                        // DeserializeAnonymousType can read each product's name, product code, fee
                        // and sptID. Its element is never shown.
                        var result = new[] {
                        new
                        {
                            name = "",
                            product = "",
                            fee = 0d,
                            sptID = ""
                        }
                    };

                        // Sorted by name, so if two products share a code, the lookup below picks
                        // the one whose name sorts first.
                        var objProducts = JsonConvert.DeserializeAnonymousType(strListProducts, result).ToList().OrderBy(s => s.name);

                        // The priority setting is a semicolon-separated list of comma-separated
                        // entries, and only the second field of each entry, a product code, is
                        // used. For example "a,X;b,Y" places product X first and Y second. Codes
                        // missing from the response are skipped without leaving a gap in the grid.
                        var strProductsPriority = UserConf.PaymentsMainProducts.Applicative_Value.Split(';');
                        string[] strBrandPriority;
                        // Assigned from the template only to give the variable its anonymous type;
                        // it is overwritten in the loop.
                        var objBrand = result.ToList().FirstOrDefault();

                        // i is the grid column, from 0 to 2, and j is the row.
                        int i = 0;
                        int j = 0;
                        foreach (var product in strProductsPriority)
                        {
                            strBrandPriority = product.Split(',');
                            objBrand = objProducts.Where(w => w.product.Equals(strBrandPriority[1])).FirstOrDefault();

                            if (objBrand != null)
                            {
                                // Product code, fee, name and sptID are packed into AutomationId,
                                // separated by '|'. OnButtonBrands reads them back by position, so
                                // this order must match that method.
                                Frame btnBrand = new Frame
                                {
                                    CornerRadius = 5,
                                    HasShadow = false,
                                    AutomationId = string.Format("{0}|{1}|{2}|{3}", objBrand.product.ToString(), objBrand.fee, objBrand.name, objBrand.sptID),
                                    WidthRequest = 95,
                                    HeightRequest = 95
                                };
                                btnBrand.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");

                                // This one product code gets its own background resource; every
                                // other code uses FrameBackgroundColor.
                                if (objBrand.product.ToLower().Equals("py_qr_bienestar"))
                                {
                                    btnBrand.SetDynamicResource(VisualElement.BackgroundColorProperty, "FramePaymentBackgroundColor");
                                }
                                else
                                {
                                    btnBrand.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
                                }

                                var tapGestureRecognizer = new TapGestureRecognizer();
                                tapGestureRecognizer.Tapped += OnButtonBrands;
                                btnBrand.GestureRecognizers.Add(tapGestureRecognizer);


                                // The logo lookup tries a bundled image file first, then image
                                // bytes held in UserConf.ProductsImages, and finally falls back to
                                // a label showing the product name.
                                if (DependencyService.Get<IImageChecker>().DoesImageExist("logo_" + objBrand.product.ToString() + "_PAYMENTS.png"))
                                {
                                    var url = "logo_" + objBrand.product.ToString() + "_PAYMENTS.png";

                                    btnBrand.Content = new Image
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Source = url,
                                        Aspect = Aspect.AspectFit,
                                        WidthRequest = 93,
                                        HeightRequest = 93
                                    };
                                }
                                else
                                {
                                    var imgReport = false;
                                    var objImageBrand = UserConf.ProductsImages.Where(z => z.name.Equals("logo_" + objBrand.product.ToString() + "_PAYMENTS.png")).FirstOrDefault();
                                    if (objImageBrand != null)
                                    {
                                        if (objImageBrand.Source != null)
                                        {
                                            btnBrand.Content = new Image
                                            {
                                                HorizontalOptions = LayoutOptions.Center,
                                                Source = ImageSource.FromStream(() =>
                                                {
                                                    return new MemoryStream(objImageBrand.Source);
                                                }),
                                                Aspect = Aspect.AspectFit,
                                                WidthRequest = 93,
                                                HeightRequest = 93
                                            };
                                        }
                                        else
                                        {
                                            imgReport = true;
                                        }
                                    }
                                    else
                                    {
                                        imgReport = true;
                                    }

                                    // Reached when no stored image has the logo name or its bytes
                                    // are null.
                                    if (imgReport)
                                    {
                                        btnBrand.Content = new Label
                                        {
                                            HorizontalOptions = LayoutOptions.Center,
                                            VerticalOptions = LayoutOptions.Center,
                                            Text = objBrand.name,
                                            HorizontalTextAlignment = TextAlignment.Center,
                                            VerticalTextAlignment = TextAlignment.Center
                                        };
                                    }
                                }

                                gdCompanys.Children.Add(btnBrand, i, j);

                                // After the third column the position wraps to the next row. Tiles
                                // one to three go in row 0, and the fourth goes to column 0 of row
                                // 1.
                                if (i.Equals(2))
                                {
                                    i = 0;
                                    j = j + 1;
                                }
                                else
                                {
                                    i = i + 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty response hides the grid and shows the no-services message.
                        gdCompanys.IsVisible = false;
                        lblNoServicios.IsVisible = true;
                    }

                }

            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(XamarinTordaRioApp.AppCode.Dictionary.LABEL_SERVICES_ERROR_BRAND_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_ERROR_VALUE, "Error");
            }

        }

        /// <summary>
        /// Shows a progress popup, reads the tapped frame's packed data and opens one of two QR
        /// pages, passing the whole AutomationId string on as the navigation parameter.
        /// </summary>
        async void OnButtonBrands(object sender, EventArgs e)
        {
            await dialogService.ShowProgressPopup();

            try
            {
                var frame = ((Frame)sender);
                var btnProduct = frame.AutomationId.Split('|');
                if (apiService.ChannelNotificationsEnabled())
                {
                    // Index 3 is the sptID. A value equal to PaymentQR opens PaymentsQRPage, and
                    // any other value opens PaymentsQRWellarioPage.
                    if (Convert.ToInt32(btnProduct[3].ToString()) == SubProductTypes.PaymentQR.ToInt())
                    {
                        await navigationService.Navigate("PaymentsQRPage", frame.AutomationId);
                    }
                    else
                    {
                        await navigationService.Navigate("PaymentsQRWellarioPage", frame.AutomationId);
                    }
                }
                else
                {
                    await dialogService.ShowAlertPopup(XamarinTordaRioApp.AppCode.Dictionary.LABEL_NOTIFICATIONS_PERMISSION_ERROR_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_ERROR_VALUE, "Error");
                }
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(XamarinTordaRioApp.AppCode.Dictionary.LABEL_SERVICES_ERROR_PRODUCTS_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_ERROR_VALUE, "Error");
            }

            // Sits after the try/catch, so the progress popup is removed whether navigation ran,
            // the alert was shown or an exception was caught.
            await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage, true);
        }

        /// <summary>
        /// Always returns true, so the platform's own back action is consumed; the question is
        /// shown on the main thread instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // OPEN_PAGE is a shared flag that keeps a second question popup from opening while one
            // is showing. It is cleared once the answer has been handled.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await dialogService.ShowQuestionPopup(XamarinTordaRioApp.AppCode.Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_QUESTION_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_BUTTON_YES_VALUE, XamarinTordaRioApp.AppCode.Dictionary.LABEL_BUTTON_NO_VALUE);
                    // Only a yes answer navigates, using an empty page name.
                    if (result)
                        await navigationService.Navigate(string.Empty);

                    Constants.OPEN_PAGE = false;

                });
            }
            return true;
        }
        #endregion
    }}
