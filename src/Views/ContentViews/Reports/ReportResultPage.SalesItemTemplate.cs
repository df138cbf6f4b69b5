/*
 * Builds the sales-list row template and looks up named resources for it. Each row is a grid with
 * a flexible brand column and a fixed amount column, whose labels bind by name to the row's item.
 * Its font comes from GetStaticResource, which searches page resources before application ones.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    public partial class ReportResultPage : ContentPage
    {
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
    }
}
