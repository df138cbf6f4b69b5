/*
 * Builds the row template for report results in code: each row is a three-column grid of small
 * labels bound to an item's Name, T_Date and T_Amount, wrapped in a vertically padded stack inside
 * a ViewCell. The label font is found by a resource lookup that checks the page's own resources
 * before the application's.
 */
using System.Net.Http;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    public partial class ReportResultPage : ContentPage
    {
        private DataTemplate CreateResultItemTemplate()
        {
            // The factory runs for each cell created, so every row gets its own grid and labels
            // instead of sharing views.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The star column takes whatever width is left after the two fixed 75-unit
                // columns; on a 360-wide row the name column gets 210.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });

                // Only the name label has padding on its left side; every label keeps 2 units on
                // its right to separate the columns.
                var nameLabel = CreateResultLabel("Name", new Thickness(2, 0, 2, 0));
                Grid.SetColumn(nameLabel, 0);
                grid.Children.Add(nameLabel);

                var dateLabel = CreateResultLabel("T_Date", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(dateLabel, 1);
                grid.Children.Add(dateLabel);

                var amountLabel = CreateResultLabel("T_Amount", new Thickness(0, 0, 2, 0));
                Grid.SetColumn(amountLabel, 2);
                grid.Children.Add(amountLabel);

                var stack = new StackLayout { Padding = new Thickness(0, 6, 0, 6) };
                stack.Children.Add(grid);

                return new ViewCell { View = stack };
            });
        }

        private Label CreateResultLabel(string bindingPath, Thickness padding)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = FindStaticResource("FontRegular") as string,
                FontSize = 11,
                Padding = padding
            };
            // The path is resolved against the cell's BindingContext, which is the row's item.
            label.SetBinding(Label.TextProperty, bindingPath);
            return label;
        }

        /// <summary>
        /// Page resources take priority over application resources with the same key. If neither
        /// has the key, null is returned, and the label's FontFamily is then set to null, the
        /// property's default.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
