/*
 * Builds one result row as a ViewCell: a four-column grid of small labels, each bound to a
 * property of the row's item, wrapped in a stack with vertical padding. The date, folio and value
 * columns have fixed widths, so the product column takes whatever width is left.
 */
using Xamarin.Forms;

namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
	public partial class ReportResultPage : ContentPage
	{
		private sealed partial class PaymentRowTemplate
		{
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(67) });
				// Only this column is star-sized, so a narrower screen shrinks the product column
				// while the other columns keep their widths.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(72) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(68) });

				// The date label alone gets left padding; every label keeps 2 units on its right.
				grid.Children.Add(CreateColumnLabel("T_Date", 0, new Thickness(2.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Product", 1, new Thickness(0.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Folio", 2, new Thickness(0.0, 0.0, 2.0, 0.0)));
				grid.Children.Add(CreateColumnLabel("Value", 3, new Thickness(0.0, 0.0, 2.0, 0.0)));

				var stackLayout = new StackLayout
				{
					Padding = new Thickness(0.0, 6.0, 0.0, 6.0)
				};
				stackLayout.Children.Add(grid);

				var viewCell = new ViewCell
				{
					View = stackLayout
				};
				return viewCell;
			}

			private static Label CreateColumnLabel(string bindingPath, int column, Thickness padding)
			{
				var label = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					FontSize = 11,
					Padding = padding
				};
				// The path resolves against the cell's binding context, so each row shows its own
				// item's value.
				label.SetBinding(Label.TextProperty, bindingPath);
				// As a dynamic resource, the font follows whatever "FontRegular" currently
				// resolves to.
				label.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
				Grid.SetColumn(label, column);
				return label;
			}
		}
	}
}
