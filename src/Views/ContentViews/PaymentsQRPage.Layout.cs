/*
 * Builds the payment page entirely in code: a title, the amount label beside hidden entries, a 4x3
 * keypad and the QR panel sharing one grid row, next and cancel buttons, and an overlay shown
 * while IsBusy is true. Keypad taps reach Button_Clicked with their digit as the command
 * parameter.
 */
using System.ComponentModel;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace XamarinTordaRioApp.Views.ContentViews
{
	public partial class PaymentsQRPage : ContentPage, INotifyPropertyChanged
	{
		/// <summary>
		/// Assigns every control field the page's other members use, so those fields stay null
		/// until this has run.
		/// </summary>
		private void InitializeComponent()
		{
			Title = "TordaRio";
			SetDynamicResource(BackgroundColorProperty, "MainBackgroundColor");
			SetBinding(NavigationPage.HasBackButtonProperty, new Binding("ShowBack"));

			// Header
			lblPaymentsQR = new Label
			{
				Text = "Banco Miratix QR",
				Style = GetStyle("TitleContentLabel"),
				Margin = new Thickness(20, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			var titleGrid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			titleGrid.Children.Add(lblPaymentsQR, 0, 0);
			var titleLayout = new StackLayout();
			titleLayout.Children.Add(titleGrid);

			// Amount
			lblTotal = new Label
			{
				Text = "$0.00",
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 50,
				Style = GetStyle("TitleLoginLabel")
			};
			eAmount = new Entry { IsVisible = false };
			eProductCode = new Entry { IsVisible = false };
			eProductFee = new Entry { IsVisible = false };
			var amountGrid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
			amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			amountGrid.Children.Add(lblTotal);
			amountGrid.Children.Add(eAmount);
			amountGrid.Children.Add(eProductCode);
			amountGrid.Children.Add(eProductFee);
			var amountLayout = new StackLayout { Padding = new Thickness(20) };
			amountLayout.Children.Add(amountGrid);

			// Keypad
			gdOptions = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			for (int i = 0; i < 4; i++)
				gdOptions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			for (int i = 0; i < 3; i++)
				gdOptions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("1"), "1"), 0, 0);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("2"), "2"), 1, 0);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("3"), "3"), 2, 0);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("4"), "4"), 0, 1);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("5"), "5"), 1, 1);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("6"), "6"), 2, 1);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("7"), "7"), 0, 2);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("8"), "8"), 1, 2);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("9"), "9"), 2, 2);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel(""), null), 0, 3);
			gdOptions.Children.Add(CreateKeyCell(CreateKeyLabel("0"), "0"), 1, 3);
			var backspaceImage = new Image
			{
				Source = "icono_retroceso.png",
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 50
			};
			gdOptions.Children.Add(CreateKeyCell(backspaceImage, ""), 2, 3);

			slCaptureAmount = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 50, 0, 0)
			};
			slCaptureAmount.Children.Add(gdOptions);

			// QR code
			imgCode = new ZXingBarcodeImageView { BarcodeValue = "1" };
			slCodeQR = new StackLayout
			{
				WidthRequest = 300,
				HeightRequest = 300,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			slCodeQR.SetDynamicResource(BackgroundColorProperty, "MainContentBackgroundColor");
			slCodeQR.Children.Add(imgCode);

			lblSeconds = new Label
			{
				Style = GetStyle("TitleLoginLabel"),
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 10, 0, 0)
			};
			lblSeconds.SetBinding(Label.TextProperty, new Binding("Seconds"));

			slVenta = new StackLayout
			{
				IsVisible = false,
				Padding = new Thickness(20)
			};
			slVenta.Children.Add(slCodeQR);
			slVenta.Children.Add(lblSeconds);

			var contentGrid = new Grid { RowSpacing = 0 };
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			contentGrid.Children.Add(amountLayout, 0, 0);
			contentGrid.Children.Add(slCaptureAmount, 0, 1);
			contentGrid.Children.Add(slVenta, 0, 1);

			var scrollView = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = contentGrid
			};

			// Buttons
			btnNext = new Button
			{
				Text = "Siguiente",
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0)
			};
			btnNext.Clicked += btnNext_Clicked;
			btnCancel = new Button
			{
				Text = "Cancelar",
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				IsVisible = false
			};
			btnCancel.Clicked += btnCancel_Clicked;
			var buttonsLayout = new StackLayout { HeightRequest = 50 };
			buttonsLayout.Children.Add(btnNext);
			buttonsLayout.Children.Add(btnCancel);

			var mainGrid = new Grid { RowSpacing = 0 };
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.Children.Add(titleLayout, 0, 0);
			mainGrid.Children.Add(scrollView, 0, 1);
			mainGrid.Children.Add(buttonsLayout, 0, 2);

			// Busy overlay
			bgLayer = new ContentView();
			bgLayer.SetDynamicResource(BackgroundColorProperty, "BusyIndicatorBackgroundColor");
			bgLayer.SetBinding(IsVisibleProperty, new Binding("IsBusy"));

			frameLayer = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			frameLayer.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
			frameLayer.Children.Add(new ProgressPage());

			var rootGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			rootGrid.Children.Add(mainGrid);
			rootGrid.Children.Add(bgLayer);
			rootGrid.Children.Add(frameLayer);

			Content = rootGrid;
		}

		/// <summary>
		/// FontSize is set locally, and a local value outranks any FontSize setter in the
		/// TitleLoginLabel style.
		/// </summary>
		private Label CreateKeyLabel(string text)
		{
			return new Label
			{
				Text = text,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				FontSize = 35,
				Style = GetStyle("TitleLoginLabel")
			};
		}

		/// <summary>
		/// A null parameter leaves the cell untappable, as for the blank key, while an empty string
		/// marks backspace.
		/// </summary>
		private View CreateKeyCell(View content, string commandParameter)
		{
			var cell = new StackLayout();
			if (commandParameter != null)
			{
				// All eleven tappable keys share the single Button_Clicked handler; only the
				// CommandParameter on each recognizer tells them apart.
				var tap = new TapGestureRecognizer { CommandParameter = commandParameter };
				tap.Tapped += Button_Clicked;
				cell.GestureRecognizers.Add(tap);
			}
			var inner = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			inner.Children.Add(content);
			cell.Children.Add(inner);
			return cell;
		}

		private static Style GetStyle(string key)
		{
			// The indexer throws if the key is missing from the application resources, and the
			// cast throws if the entry is not a Style.
			return (Style)Application.Current.Resources[key];
		}
	}
}
