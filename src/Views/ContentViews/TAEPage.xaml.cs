/*
 * Builds a top-up sale screen from one product list fetched for the TAE and Datos subtypes. The
 * constructor fetches that list and adds a tappable tile for each carrier configured in
 * UserConf.TaeMainProducts, then selects the first tile. Picking a carrier builds its package
 * segments from UserConf.TaeMainPackage, and picking a package or an amount writes into the hidden
 * entries etyBrandCode, etyBrandText, etyBrandID and etyProduct, which hold the page's selection
 * state. btnSend_Clicked checks those entries, checks the balance unless the client type is
 * "Credit", and hands off to ContinueSale, which asks for confirmation, calls SaleTAE and shows a
 * receipt or an error. The shared Constants.OPEN_PAGE flag keeps a second popup-driven handler
 * from starting while one is running.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using XamarinTordaRioApp.AppCode;
using XamarinTordaRioApp.Interfaces;
using XamarinTordaRioApp.Models;
using XamarinTordaRioApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TAEPage : ContentPage
    {
		ApiService apiService;
		NavigationService navigationService;
		DialogService dialogService;
		/// <summary>
		/// Raw JSON from GetProductsSaleType, kept for the page's lifetime; OnButtonBrands parses
		/// it again for package names and the amount popup receives it as its item source.
		/// </summary>
		String strListProducts;

		public TAEPage()
        {
            InitializeComponent();

			BindingContext = this;

			apiService = new ApiService();
			dialogService = new DialogService();
			navigationService = new NavigationService();

			// The carrier tiles are built and the Dictionary labels applied without blocking the
			// constructor, so a fetch that waits on the network does not hold the UI thread.
			_ = FillProductBrands();
			_ = InitializeControls();
		}

        protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The toolbar button's icon is set whenever the page shows; OnDisappearing swaps in a
			// different icon.
			btnClear.IconImageSource = "alertas_borrar.png";
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			btnClear.IconImageSource = "icono_blanco.png";
			// Reports the main page as current once this screen is left.
			Constants.ACTUAL_PAGE = "MainPage";
		}

		/// <summary>
		/// Replaces the XAML default texts with Dictionary strings; nothing is awaited, so it
		/// finishes synchronously.
		/// </summary>
		async Task InitializeControls()
		{
			lblTAE.Text = Dictionary.LABEL_TAE_VALUE;
			etyPhone.Placeholder = Dictionary.LABEL_NUMBER_PHONE_VALUE;
			etyProductText.Placeholder = Dictionary.LABEL_AMOUNT_TAE_VALUE;
			btnSend.Text = Dictionary.LABEL_BUTTON_SEND_VALUE;
		}

		/// <summary>
		/// Returns the parsed balance, or 0 when the list is empty or the call fails. Only when
		/// swActualiza is true is lblSaldo rewritten; the send path passes false, so the label
		/// keeps its previous text.
		/// </summary>
		async Task<decimal> GetCurrentBalance(bool swActualiza = true)
		{
			decimal dcmSaldo = 0;
			try
			{
				var objListCurrentBalanceDeserialized = JsonConvert.DeserializeObject<List<CurrentBalance>>(await apiService.GetCurrentBalance());
				// With several entries the loop keeps the last one's balance, so only that value
				// is returned and shown.
				foreach (var objCurrentBalance in objListCurrentBalanceDeserialized)
				{
					dcmSaldo = Convert.ToDecimal(objCurrentBalance.Balance_Current, Constants.cultureInfo);
					if (swActualiza)
					{
						lblSaldo.Text = Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + Convert.ToDecimal(objCurrentBalance.Balance_Current, Constants.cultureInfo).ToString("c", Constants.cultureInfo);
					}
				}
			}
			catch (Exception ex)
			{
				await dialogService.ShowAlertPopup(Dictionary.LABEL_ERROR_CURRENT_BALANCE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}
			return dcmSaldo;
		}

		async Task FillProductBrands()
		{
			try
			{
				// Tiles are built only once; a non-empty slBrands skips the fetch.
				if (slBrands.Children.Count == 0)
				{
					strListProducts = await apiService.GetProductsSaleType(new SubProductTypes[] {
						SubProductTypes.TAE,
						SubProductTypes.Datos });
					if (!String.IsNullOrEmpty(strListProducts))
					{
						// Parses the list into code/brand pairs and keeps only the first pair for
						// each code, so a carrier sold under both subtypes gets one tile.
						var objBrands = JsonConvert.DeserializeAnonymousType(strListProducts,
							new[] {
							new { code = "", brand = ""} } ).ToList().GroupBy(g => g.code).Select(grp => grp.First());
						// Tile order follows the configured value, not the API list. Entries are
						// ';'-separated and the carrier code is the second ','-field, so
						// "a,10;b,20" looks up code 10 and then 20. An entry without a comma
						// throws, and the catch at the end stops the build and reports it.
						foreach (var strValueBrands in UserConf.TaeMainProducts.Applicative_Value.Split(';'))
						{
							// Configured codes that are missing from the API list are skipped
							// without a tile.
							var objBrand = objBrands.Where(w => w.code.Equals(strValueBrands.Split(',') [1])).FirstOrDefault();
							if (objBrand != null)
							{
								// The outer frame acts as the border. Its "code|brand"
								// AutomationId is split again by OnButtonBrands, so a brand name
								// containing '|' would cut the text.
								var Brand = new Frame()
								{
									AutomationId = objBrand.code.ToString() + "|" + objBrand.brand,
									WidthRequest = 98,
									HeightRequest = 78,
									Padding = 3,
									CornerRadius = 5,
									HasShadow = false
								};
								Brand.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
								Brand.SetDynamicResource(Frame.BackgroundColorProperty, "FrameBorderColor");
								var objFrame = new Frame() { WidthRequest = 96, HeightRequest = 76, CornerRadius = 5, HasShadow = false };
								objFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
								objFrame.SetDynamicResource(Frame.BackgroundColorProperty, "FrameBackgroundColor");

								var tp = new TapGestureRecognizer();
								tp.Tapped += OnButtonBrands;
								Brand.GestureRecognizers.Add(tp);

								// Logo lookup order: a bundled image first, then bytes from
								// UserConf.ProductsImages, and last a text label with the brand
								// name.
								if (DependencyService.Get<IImageChecker>().DoesImageExist("logo_" + objBrand.code.ToString() + "_TAE.png"))
								{
									objFrame.Content = new Image()
									{
										HorizontalOptions = LayoutOptions.Center,
										Source = "logo_" + objBrand.code.ToString() + "_TAE.png",
										Aspect = Aspect.Fill
									};
								}
								else
								{
									// Set when there are no stored bytes for the logo, so the text
									// label is used instead.
									bool continue_process = false;
									var objResources = UserConf.ProductsImages.Where(x => x.name.Equals("logo_" + objBrand.code.ToString() + "_TAE.png")).FirstOrDefault();
									if (objResources != null)
									{
										if (objResources.Source != null)
										{
											objFrame.Content = new Image()
											{
												HorizontalOptions = LayoutOptions.Center,
												Source = ImageSource.FromStream(() => new System.IO.MemoryStream(objResources.Source)),
												Aspect = Aspect.Fill
											};
										}
										else
										{
											continue_process = true;
										}
									}
									else
									{
										continue_process = true;
									}
									if (continue_process)
									{
										objFrame.Content = new Label()
										{
											HorizontalOptions = LayoutOptions.Center,
											VerticalOptions = LayoutOptions.Center,
											Text = objBrand.brand,
											HorizontalTextAlignment = TextAlignment.Center,
											VerticalTextAlignment = TextAlignment.Center
										};
									}
								}
								Brand.Content = objFrame;
								slBrands.Children.Add(Brand);
							}
						}

						// Selects the first tile as if tapped. OnButtonBrands is async void, so
						// its package loading is not awaited here.
						var frame = slBrands.Children.FirstOrDefault() as Frame;
						await SelectFirstBrand(frame);
					}
				}
			}
			catch (Exception ex)
			{
				await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}
		}

		/// <summary>
		/// Handles a carrier tap. It highlights the tile, rebuilds that carrier's package segments
		/// and auto-selects the first segment. Clearing etyBrandID and etyProduct drops any amount
		/// picked for the previous carrier.
		/// </summary>
		private async void OnButtonBrands(object sender, EventArgs e)
		{
			try
			{
				etyProductText.IsVisible = true;
				var frame = (Frame)sender;
				var objBrandCode = frame.AutomationId.Split('|');
				etyBrandCode.Text = objBrandCode[0].ToString();
				etyBrandText.Text = objBrandCode[1].ToString();
				etyBrandID.Text = string.Empty;
				etyProduct.Text = string.Empty;
				// Every tile is reset to the normal colour before the tapped one is highlighted,
				// so only one tile appears selected.
				foreach (Frame objSelectedFrame in slBrands.Children)
				{
					objSelectedFrame.SetDynamicResource(Frame.BorderColorProperty, "FrameBorderColor");
					objSelectedFrame.SetDynamicResource(Frame.BackgroundColorProperty, "FrameBorderColor");
				}
				frame.SetDynamicResource(Frame.BorderColorProperty, "FrameSelectedBorderColor");
				frame.SetDynamicResource(Frame.BackgroundColorProperty, "FrameSelectedBorderColor");

				etyProductText.Text = string.Empty;
				gdCompany.IsVisible = false;
				gdCompany.Children.Clear();

				var objBrands = JsonConvert.DeserializeAnonymousType(strListProducts, new[] {
						new { code = "", brand = ""} }).ToList().GroupBy(g => g.code).Select(grp => grp.First());

				// TaeMainPackage entries are ';'-separated in the form "carrier:pkg1,pkg2". Only
				// the first entry whose carrier matches is used, because of the break below.
				foreach (var strValues in UserConf.TaeMainPackage.Applicative_Value.Split(';'))
				{
					var strValuePackageCode = strValues.Split(':');
					if (strValuePackageCode[0].Equals(etyBrandCode.Text))
					{
						gdCompany.IsVisible = true;
						var intCol = 0;
						var strValuePackages = strValuePackageCode[1].Split(',');
						foreach (var objPackage in strValuePackages)
						{
							var objBrand = objBrands.Where(w => w.code.Equals(objPackage)).FirstOrDefault();
							if (objBrand != null)
							{
								var strText = String.Empty;
								// A package whose code equals the carrier code is labelled with
								// the plain recharge text; any other package gets its label from
								// the API.
								if (objBrand.code.Equals(etyBrandCode.Text))
								{
									strText = Dictionary.LABEL_RECHARGE_VALUE;
								}
								else
								{
									strText = await apiService.SetLabel(Constants.LABEL_TAE_BRAND_CODE + objBrand.code);
								}
								var objPackageStackLayout = new StackLayout() { Padding = 1, HeightRequest = 62, AutomationId = objBrand.code.ToString() + "|" + objBrand.brand };
								objPackageStackLayout.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackBorderColor");
								var objPackageStackLayoutColor = new StackLayout() {
									HorizontalOptions = LayoutOptions.FillAndExpand,
									VerticalOptions = LayoutOptions.FillAndExpand,
									Padding = 2,
									HeightRequest = 62
								};
								objPackageStackLayoutColor.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackBackgroundColor");
								var strLabel = new Label() {
									HorizontalOptions = LayoutOptions.CenterAndExpand,
									VerticalOptions = LayoutOptions.CenterAndExpand,
									HorizontalTextAlignment = TextAlignment.Center,
									VerticalTextAlignment = TextAlignment.Center,
									Text = strText,
									FontSize = 16,
									Margin = 5
								};
								strLabel.SetDynamicResource(Label.TextColorProperty, "SegmentStackTextColor");
								var tapGestureRecognizer = new TapGestureRecognizer();
								tapGestureRecognizer.Tapped += OnButtonBrandsPackage;
								objPackageStackLayout.GestureRecognizers.Add(tapGestureRecognizer);
								objPackageStackLayoutColor.Children.Add(strLabel);
								objPackageStackLayout.Children.Add(objPackageStackLayoutColor);

								// Each package takes the next column of row 0, so "10:10,11" puts
								// code 10 in column 0 and code 11 in column 1.
								gdCompany.Children.Add(objPackageStackLayout, intCol, 0);
								intCol++;
							}
						}
						break;
					}
				}
				// When packages exist, the first segment is highlighted and its code and brand
				// overwrite the carrier's, so the sale goes out under that package code. Otherwise
				// the carrier code itself is sold.
				if (gdCompany.IsVisible)
				{
					foreach (StackLayout objPackageStackLayoutMain in gdCompany.Children)
					{
						foreach (StackLayout objPackageStackLayoutColor in objPackageStackLayoutMain.Children)
						{
							objPackageStackLayoutColor.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackSelectedBackgroundColor");
							foreach (Label strLabel in objPackageStackLayoutColor.Children)
							{
								strLabel.SetDynamicResource(Label.TextColorProperty, "SegmentStackSelectedColor");
							}
						}
						var objPackageCode = objPackageStackLayoutMain.AutomationId.Split('|');
						etyBrandCode.Text = objPackageCode[0].ToString();
						etyBrandText.Text = objPackageCode[1].ToString();
						etyBrandID.Text = string.Empty;
						etyProduct.Text = string.Empty;
						etyPhone.IsEnabled = true;
						btnSend.IsEnabled = true;
						// The old recognizers are cleared first so repeated selections don't stack
						// several amount-popup handlers on stMonto.
						stMonto.GestureRecognizers.Clear();
						var tapGestureRecognizer = new TapGestureRecognizer();
						tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
						stMonto.GestureRecognizers.Add(tapGestureRecognizer);
						break;
					}
				}
				else
				{
					etyPhone.IsEnabled = true;
					btnSend.IsEnabled = true;
					stMonto.GestureRecognizers.Clear();
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
					stMonto.GestureRecognizers.Add(tapGestureRecognizer);
				}
			}
			catch (Exception ex)
			{
				await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PACKAGE_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}
		}

		private async Task SelectFirstBrand(Frame frame)
        {
			OnButtonBrands(frame, null);
		}

		/// <summary>
		/// Handles a package tap. It makes the tapped segment the selected code and brand, clears
		/// any chosen amount and recolours the segments. The casts depend on the outer layout,
		/// inner layout and label nesting built in OnButtonBrands.
		/// </summary>
		private async void OnButtonBrandsPackage(object sender, EventArgs e)
        {
			try
			{
				etyProductText.IsVisible = true;
				var frame = (StackLayout)sender;
				var objBrandCode = frame.AutomationId.Split('|');
				etyBrandCode.Text = objBrandCode[0].ToString();
				etyBrandText.Text = objBrandCode[1].ToString();
				etyBrandID.Text = string.Empty;
				etyProduct.Text = string.Empty;
				etyProductText.Text = string.Empty;
				etyPhone.IsEnabled = true;
				btnSend.IsEnabled = true;
				stMonto.GestureRecognizers.Clear();
				var objlblMonto = new TapGestureRecognizer();
				objlblMonto.Tapped += TapGestureRecognizer_Tapped;
				stMonto.GestureRecognizers.Add(objlblMonto);
				foreach (StackLayout packagestacklayoutmain in gdCompany.Children)
				{
					foreach (StackLayout packagestacklayout in packagestacklayoutmain.Children)
					{
						packagestacklayout.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackBackgroundColor");
						foreach (Label label in packagestacklayout.Children)
                        {
							label.SetDynamicResource(Label.TextColorProperty, "SegmentStackTextColor");
						}
					}
				}
				foreach (StackLayout packagestacklayout in frame.Children)
				{
					packagestacklayout.SetDynamicResource(StackLayout.BackgroundColorProperty, "SegmentStackSelectedBackgroundColor");
					foreach (Label label in packagestacklayout.Children)
                    {
						label.SetDynamicResource(Label.TextColorProperty, "SegmentStackSelectedColor");
					}
				}
			}
			catch (Exception ex)
			{
				await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PRODUCTS_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
			}
		}

		private async void btnSend_Clicked(object sender, EventArgs e)
		{
			// Ignored while another popup-driven handler holds OPEN_PAGE. Early returns still pass
			// through finally, which releases the flag and clears IsBusy.
			if (!Constants.OPEN_PAGE)
			{
				Constants.OPEN_PAGE = true;

				try
				{
					if (String.IsNullOrEmpty(etyBrandText.Text))
					{
						await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_BRAND_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
						return;
					}
					if (String.IsNullOrEmpty(etyPhone.Text))
					{
						await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PHONE_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
						return;
					}
					// The 10-digit rule is enforced here; the entry's MaxLength only stops longer
					// input.
					if (etyPhone.Text.Length != 10)
					{
						await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_PHONE_LENGHT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
						return;
					}
					if (String.IsNullOrEmpty(etyProduct.Text))
					{
						await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_AMOUNT_EMPTY_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
						return;
					}
                    btnClear.IconImageSource = "icono_blanco.png";

                    IsBusy = true;

					// etyProduct holds the amount without '$', as written by the amount popup
					// handler.
					decimal dbTotal = Convert.ToDecimal(etyProduct.Text, Constants.cultureInfo);
					// A null client type is treated like a non-credit client and gets the balance
					// check; only "Credit" skips it.
					if (UserConf.NewClientInfo.Client_Info.Client_Type != null)
					{
						if (!UserConf.NewClientInfo.Client_Info.Client_Type.ToString().Equals("Credit"))
						{
							var swSaldo = await GetCurrentBalance(false);
							// An equal balance passes: a balance of 100 covers an amount of 100,
							// while 99.99 does not.
							if (swSaldo >= dbTotal)
							{
								await ContinueSale(dbTotal);
							}
							else
							{
								// The failure message is the description of code "05" followed by
								// the balance that was just read.
								var strMensaje = apiService.GetCodeDescription("05");

								await dialogService.ShowAlertPopup(strMensaje + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + swSaldo.ToString("c", Constants.cultureInfo)
									, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
							}
						}
						else
						{
							await ContinueSale(dbTotal);
						}
					}
					else
					{
						var swSaldo = await GetCurrentBalance(false);
						if (swSaldo >= dbTotal)
						{
							await ContinueSale(dbTotal);
						}
						else
						{
							var strMensaje = apiService.GetCodeDescription("05");

							await dialogService.ShowAlertPopup(strMensaje + "\n" + Dictionary.LABEL_CURRENT_BALANCE_VALUE + ": " + swSaldo.ToString("c", Constants.cultureInfo)
								, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
						}
					}
				}
				catch (Exception ex)
				{
					await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_SEND_TRANSACTION_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
				}
				finally
				{
					btnClear.IconImageSource = "alertas_borrar.png";
					IsBusy = false;
					Constants.OPEN_PAGE = false;
				}
			}
		}

		/// <summary>
		/// Confirms and sends the sale, then shows the receipt. The confirmation text is built from
		/// Dictionary.LABEL_QUESTION_TAE_VALUE with the phone, brand and currency-formatted amount
		/// filled into its placeholders.
		/// </summary>
		private async Task ContinueSale(decimal dbTotal)
        {
			var strMensaje = await apiService.StringFormatQuestion(String.Format(Dictionary.LABEL_QUESTION_TAE_VALUE
				, etyPhone.Text, etyBrandText.Text, dbTotal.ToString("c", Constants.cultureInfo)));

			if (await dialogService.ShowQuestionPopup(strMensaje, Dictionary.LABEL_QUESTION_VALUE
				, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
			{
				// etyBrandID carries the product value chosen in the amount popup, and etyProduct
				// carries the amount.
				var objTransactionResponse = await apiService.SaleTAE(etyPhone.Text
					, etyBrandID.Text, etyProduct.Text);
				// ClearControls is async void and returns at its first pending await, so the
				// balance refresh runs alongside. The receipt reads whatever lblSaldo holds at
				// that moment.
				ClearControls();

				var strResponseCodeResult = apiService.GetCodeDescription(objTransactionResponse.responseCode);

				// A failed sale is detected only by "Error" appearing in the response code's
				// description.
				if (strResponseCodeResult.Contains("Error"))
				{
					await dialogService.ShowAlertPopup(strResponseCodeResult, Dictionary.LABEL_ERROR_TRANSACTION_VALUE, "Error");
				}
				else
				{
					// The folio line appears only when providerFolio is set and responseCode is
					// "00"; otherwise the receipt starts with a blank line followed by the balance
					// text.
					await dialogService.ShowTicketPopup((objTransactionResponse.providerFolio != null
					&& objTransactionResponse.responseCode == "00" ?
						Dictionary.LABEL_FOLIO_VALUE + ": " + objTransactionResponse.providerFolio : "")
						+ "\n" + lblSaldo.Text
						, objTransactionResponse.providerFolio, "TAE");
				}
			}
		}

		/// <summary>
		/// Opens the amount list for the current brand code. A null result, as when the list is
		/// dismissed, leaves the amount fields as they were.
		/// </summary>
		async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			if (!Constants.OPEN_PAGE)
			{
				Constants.OPEN_PAGE = true;

				try
				{
					var objProduct = await dialogService.ShowListViewPopup(strListProducts
					, "TAEPage", etyBrandCode.Text, false);
					if (objProduct != null)
					{
						ListProducts objProdcutSelected = (ListProducts)objProduct;
						// A chosen "$50" becomes "50" in etyProduct and "50.00" in the visible
						// amount, both using Constants.cultureInfo.
						etyProduct.Text = objProdcutSelected.itemText.Replace('$', ' ').Trim();
						etyProductText.Text = Convert.ToDecimal(objProdcutSelected.itemText.Replace('$', ' ').Trim(), Constants.cultureInfo).ToString("0.00", Constants.cultureInfo);
						etyBrandID.Text = objProdcutSelected.itemValue;
					}
				}
				catch (Exception ex)
				{
					await dialogService.ShowAlertPopup(Dictionary.LABEL_TAE_ERROR_SELECT_AMOUNT_VALUE, Dictionary.LABEL_ERROR_VALUE, "Error");
				}
				finally
				{
					Constants.OPEN_PAGE = false;
				}
			}
		}

		/// <summary>
		/// Clears the phone and amount but keeps the carrier and package selection, then refreshes
		/// the balance label.
		/// </summary>
		private void btnClear_Clicked(object sender, EventArgs e)
		{
			ClearControls();
		}

		private async void ClearControls()
        {
			etyPhone.Text = string.Empty;
			etyProductText.Text = string.Empty;
			etyBrandID.Text = string.Empty;
			etyProduct.Text = string.Empty;
			await GetCurrentBalance(true);
		}

		/// <summary>
		/// Enter on the phone field opens the amount list only when no amount has been picked yet.
		/// The handler reads neither of its arguments, so passing nulls is allowed.
		/// </summary>
		void etyPhone_Completed(System.Object sender, System.EventArgs e)
		{
			if(!String.IsNullOrEmpty(etyPhone.Text) && String.IsNullOrEmpty(etyProductText.Text))
            {
				TapGestureRecognizer_Tapped(null, null);
			}
		}

		void etyPhone_TextChanged(System.Object sender, TextChangedEventArgs e)
		{
			// When the text fails the configured pattern, all non-digits are removed. The
			// assignment raises TextChanged again, and that second pass sees only digits.
			if (!Regex.IsMatch(etyPhone.Text,
				UserConf.Regex_Only_Numbers.Applicative_Value, RegexOptions.CultureInvariant))
			{
				etyPhone.Text = Regex.Replace(etyPhone.Text, "[^0-9]", string.Empty);
			};
		}

		/// <summary>
		/// Returning true on every path means the default back navigation never runs. Only when no
		/// popup is open does it ask before navigating.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (!Constants.OPEN_PAGE)
			{
				// The flag is set before the action is queued, so a second press meanwhile is ignored.
				Constants.OPEN_PAGE = true;
				Device.BeginInvokeOnMainThread(async () =>
				{
					if (await dialogService.ShowQuestionPopup(Dictionary.LABEL_QUESTION_CLOSE_APP_MESSAGE_VALUE, Dictionary.LABEL_QUESTION_VALUE
						, Dictionary.LABEL_BUTTON_YES_VALUE, Dictionary.LABEL_BUTTON_NO_VALUE))
					{
						await navigationService.Navigate("", null);
					}
					Constants.OPEN_PAGE = false;
				});
				return true;
			}
			return true;
		}
	}
}
