/*
 * Loads the seller's extra services from the API as a JSON array and fills a three-column grid
 * with one tappable framed logo per service, in the order set by a configuration string. If the
 * response is null or empty, the grid is hidden and a message is shown instead. The constructor
 * starts filling the grid and setting the labels without blocking. Each frame carries its service id in
 * AutomationId, which the tap handler uses to choose the destination page. The back button asks
 * whether to close the app, using the shared Constants.OPEN_PAGE flag so only one question popup
 * is open at a time.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherServicesPage : ContentPage
    {
        NavigationService navigationService;
        ApiService apiService;
        DialogService dialogService;
        /// <summary>
        /// Raw JSON returned by the API, kept after deserializing.
        /// </summary>
        string strListProducts;

        public OtherServicesPage()
        {
            InitializeComponent();            
            // Makes the XAML IsBusy bindings on the busy overlay read this page's own IsBusy.
            BindingContext = this;
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            _ = FillProductBrands();
            _ = InitializeControls();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Resets the shared current-page marker whenever this page leaves the screen.
            Constants.ACTUAL_PAGE = "MainPage";
        }

        async Task InitializeControls()
        {
            lblOtherServices.Text = Dictionary.LABEL_OTHER_SERVICES_VALUE;
            lblServicesNo.Text = Dictionary.LABEL_NO_SERVICES_VALUE;
        }

        async Task FillProductBrands()
        {
            try
            {
                // Fetches only while the grid is empty, so calling this again does not add
                // duplicate logos.
                if (gdCompanys.Children.Count == 0)
                {
                    strListProducts = await apiService.GetProductsSaleType(SubProductTypes.TokaCashIn, SubProductTypes.TokaCashOut, SubProductTypes.Velratra, SubProductTypes.RedesDePeaje);
                                        
                    if (!string.IsNullOrEmpty(strListProducts))
                    {
                        lblNoServicios.IsVisible = false;
                        gdCompanys.IsVisible = true;

                        // The template array tells Json.NET the shape of each element; sptID is
                        // the id matched against the priority list.
                        var listProducts = JsonConvert.DeserializeAnonymousType(strListProducts, new[] {
                            new { code         = "",
                                  name         = "",
                                  fee          = 0.0,
                                  sptID        = "",
                                  product      = ""
                            }
                        }).ToList().OrderBy(s => s.name);

                        // Entries are separated by ';' and each entry by ','; only field index 1
                        // (the id) is used. Grid order follows this list, not the name sort above.
                        var subProductsPriority = UserConf.OthersServicesMainProducts.Applicative_Value.Split(Convert.ToChar(";"));
                        int i = 0, j = 0;

                        foreach (var item in subProductsPriority)
                        {
                            string[] subProductPriority = item.Split(Convert.ToChar(","));

                            // An id missing from the response is skipped without taking a grid
                            // cell.
                            if (listProducts.Where(w => w.sptID.Equals(subProductPriority[1])).FirstOrDefault() != null)
                            {
                                // The id is stored in AutomationId so OnButtonBrands can read it
                                // back from the tapped frame.
                                Frame frameContent = new Frame { CornerRadius = 5, HasShadow = false, AutomationId = subProductPriority[1].ToString() };
                                frameContent.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
                                frameContent.SetDynamicResource(BackgroundColorProperty, "FrameBackgroundColor");

                                Image image = new Image();
                                image.HorizontalOptions = LayoutOptions.Center;
                                // The logo file name is built from the id, so each shown service
                                // needs a matching image.
                                image.Source = "logo_" + subProductPriority[1].ToString() + "_OTHER_SERVICES.png";
                                image.WidthRequest = 95;
                                image.HeightRequest = 95;
                                TapGestureRecognizer labelTapped = new TapGestureRecognizer();
                                labelTapped.Tapped += OnButtonBrands;
                                frameContent.GestureRecognizers.Add(labelTapped);
                                frameContent.Content = image;
                                gdCompanys.Children.Add(frameContent, i, j);

                                // Fills columns 0–2, then wraps to the next row. For example, four
                                // matches land at (0,0), (1,0), (2,0) and (0,1).
                                if (i.Equals(2))
                                {
                                    i = 0;
                                    j++;
                                }
                                else
                                    i++;
                            }
                        }
                    }
                    else
                    {
                        gdCompanys.IsVisible = false;
                        lblNoServicios.IsVisible = true;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure in fetching, parsing or building the grid ends in this one error
                // alert.
                await dialogService.ShowAlertPopup(Dictionary.LABEL_SERVICES_ERROR_BRAND_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
        }

        async void OnButtonBrands(object sender, EventArgs e)
        {
            await dialogService.ShowProgressPopup();
            try
            {
                Frame frame = (Frame)sender;
                // Ids 22 and 23 share the Toka page. Any other id navigates nowhere, but the
                // progress popup is still shown and then removed.
                if (frame.AutomationId.Equals(SubProductTypes.TokaCashIn.ToInt().ToString()) || frame.AutomationId.Equals(SubProductTypes.TokaCashOut.ToInt().ToString()))
                    await navigationService.Navigate("TokaPage", frame.AutomationId);
                else if (frame.AutomationId.Equals(SubProductTypes.Velratra.ToInt().ToString()))
                    await navigationService.Navigate("PinesPage", frame.AutomationId);
                else if(frame.AutomationId.Equals(SubProductTypes.RedesDePeaje.ToInt().ToString()))
                    await navigationService.Navigate("RedesPeajePage", frame.AutomationId);
            }
            catch (Exception ex)
            {
                await dialogService.ShowAlertPopup(Dictionary.LABEL_OTHER_SERVICES_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
            }
            
            // Runs after the try/catch, so the progress popup closes whether navigation succeeded
            // or failed.
            await PopupNavigation.Instance.RemovePageAsync(dialogService.progressPage);
        }

        protected override bool OnBackButtonPressed()
        {
            // Prevents a second question popup while one is already open after repeated back
            // presses.
            if (!Constants.OPEN_PAGE)
            {
                Constants.OPEN_PAGE = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE);
                    if (result)
                        await navigationService.Navigate("", null);

                    // Clears the flag whatever the answer, so a later back press can ask again.
                    Constants.OPEN_PAGE = false;
                });
            }
            // Returning true consumes the back press, so the page itself is never popped by it.
            return true;
        }
    }
}
