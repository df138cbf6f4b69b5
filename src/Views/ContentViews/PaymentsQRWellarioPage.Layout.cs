/*
 * Builds the payment screen in code; the QR panel starts hidden in the keypad's row.
 */
using System.ComponentModel;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace XamarinTordaRioApp.Views.ContentViews
{
    public partial class PaymentsQRWellarioPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Each keypad tap passes its digit to Button_Clicked, or an empty string for the backspace
        /// key.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "TordaRio";
            SetDynamicResource(VisualElement.BackgroundColorProperty, "MainBackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, new Binding("ShowBack"));

            var titleLoginLabel = (Style)Application.Current.Resources["TitleLoginLabel"];

            // Title bar
            lblPaymentsQR = new Label
            {
                Text = "Wellario Pay QR",
                Style = (Style)Application.Current.Resources["TitleContentLabel"],
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(lblPaymentsQR, 0);

            var titleGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            titleGrid.Children.Add(lblPaymentsQR);

            var titleLayout = new StackLayout();
            Grid.SetRow(titleLayout, 0);
            titleLayout.Children.Add(titleGrid);

            // Amount display
            lblTotal = new Label
            {
                Text = "$0.00",
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 50,
                Style = titleLoginLabel
            };
            eAmount = new Entry { IsVisible = false };
            eProductCode = new Entry { IsVisible = false };
            eProductFee = new Entry { IsVisible = false };

            var totalGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            totalGrid.Children.Add(lblTotal);
            totalGrid.Children.Add(eAmount);
            totalGrid.Children.Add(eProductCode);
            totalGrid.Children.Add(eProductFee);

            var totalLayout = new StackLayout { Padding = new Thickness(20) };
            Grid.SetRow(totalLayout, 0);
            totalLayout.Children.Add(totalGrid);

            // Number pad
            gdOptions = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            Label KeyLabel(string text) => new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = 35,
                Style = titleLoginLabel
            };

            void AddKey(View content, int row, int column, string parameter)
            {
                var cell = new StackLayout();
                if (parameter != null)
                {
                    var tap = new TapGestureRecognizer { CommandParameter = parameter };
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
                gdOptions.Children.Add(cell, column, row);
            }

            for (int i = 0; i < 9; i++)
            {
                string digit = (i + 1).ToString();
                AddKey(KeyLabel(digit), i / 3, i % 3, digit);
            }
            AddKey(KeyLabel(""), 3, 0, null);
            AddKey(KeyLabel("0"), 3, 1, "0");
            AddKey(new Image
            {
                Source = "icono_retroceso.png",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50
            }, 3, 2, "");

            slCaptureAmount = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 50, 0, 0)
            };
            Grid.SetRow(slCaptureAmount, 1);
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
            slCodeQR.SetDynamicResource(VisualElement.BackgroundColorProperty, "MainContentBackgroundColor");
            slCodeQR.Children.Add(imgCode);

            lblSeconds = new Label
            {
                Style = titleLoginLabel,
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
            Grid.SetRow(slVenta, 1);
            slVenta.Children.Add(slCodeQR);
            slVenta.Children.Add(lblSeconds);

            var contentGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            contentGrid.Children.Add(totalLayout);
            contentGrid.Children.Add(slCaptureAmount);
            contentGrid.Children.Add(slVenta);

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentGrid
            };
            Grid.SetRow(scroll, 1);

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
            Grid.SetRow(buttonsLayout, 2);
            buttonsLayout.Children.Add(btnNext);
            buttonsLayout.Children.Add(btnCancel);

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            mainGrid.Children.Add(titleLayout);
            mainGrid.Children.Add(scroll);
            mainGrid.Children.Add(buttonsLayout);

            // Busy overlay
            bgLayer = new ContentView();
            bgLayer.SetDynamicResource(VisualElement.BackgroundColorProperty, "BusyIndicatorBackgroundColor");
            bgLayer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

            frameLayer = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            frameLayer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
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
    }
}
