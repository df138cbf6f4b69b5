/*
 * Builds the row template for a list of report results, where each row is a grid of small labels
 * bound to the item's Phone, Brand, Folio, Value and T_Date properties. LoadDataTemplate lays out
 * the grid and calls CreateCellLabel once per column. Each label takes its font family from
 * GetRegularFont, which looks in the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Essentials;


using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    public partial class ReportResultPage : ContentPage
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid and
            // labels instead of sharing views.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Four columns are fixed at 72, 44, 55 and 62 units, 233 in total, and the star
                // column for the brand gets whatever width is left after those and the grid's
                // column spacing.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(72) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(44) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(62) });

                // Only the phone label has left padding, as it sits at the row's edge; the others
                // pad on the right alone to keep a gap before the next column.
                var phoneLabel = CreateCellLabel("Phone", new Thickness(2, 0, 2, 0));
                Grid.SetColumn(phoneLabel, 0);
                grid.Children.Add(phoneLabel);

                var brandLabel = CreateCellLabel("Brand", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(brandLabel, 1);
                grid.Children.Add(brandLabel);

                var folioLabel = CreateCellLabel("Folio", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(folioLabel, 2);
                grid.Children.Add(folioLabel);

                var valueLabel = CreateCellLabel("Value", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(valueLabel, 3);
                grid.Children.Add(valueLabel);

                var dateLabel = CreateCellLabel("T_Date", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(dateLabel, 4);
                grid.Children.Add(dateLabel);

                var stack = new StackLayout { Padding = new Thickness(0, 6, 0, 6) };
                stack.Children.Add(grid);

                return new ViewCell { View = stack };
            });
        }

        Label CreateCellLabel(string path, Thickness padding)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = GetRegularFont(),
                FontSize = 11,
                Padding = padding
            };
            // The path is resolved against the cell's BindingContext, so an item without that
            // property leaves the label empty.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        string GetRegularFont()
        {
            object font;
            // A page-level FontRegular wins; if it exists but is not a string, null is returned
            // without checking the application's resources.
            if (Resources != null && Resources.TryGetValue("FontRegular", out font))
                return font as string;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("FontRegular", out font))
                return font as string;
            // Null leaves Label.FontFamily at its default, so the platform's system font is used.
            return null;
        }
    }
}
