/*
 * Builds, in code, the row template for a list of report results. Each row is a five-column grid
 * of labels bound to properties of the row's item, and the last label is tappable. The constructor
 * first loads the XAML so the named list control fListPaymentsApplied exists, then gives it a factory that the
 * list calls to create each cell. A tap on a row's deposit label goes to SelectDepositDetail,
 * declared elsewhere in this partial class, and the row's bound deposit value travels with the
 * tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace XamarinTordaRioApp.Views.ContentViews.Reports
{
    public partial class ReportResultPage : ContentPage
    {
        public ReportResultPage()
        {
            // Must run before fListPaymentsApplied is used, because the named element is only assigned during
            // component initialization.
            InitializeComponent();

            // The lambda runs once for each cell the list creates, so every row gets its own grid,
            // labels and tap recognizer, and its bindings resolve against the item set as that
            // cell's binding context.
            fListPaymentsApplied.ItemTemplate = new DataTemplate(() =>
            {
                Grid det = new Grid();

                det.VerticalOptions = LayoutOptions.FillAndExpand;
                det.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The star column takes whatever the four fixed columns leave. They total
                // 71+67+55+53 = 246 units, so on a 360-unit-wide row the product column gets about
                // 114, less any column spacing.
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("71") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("67") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("55") });
                det.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("53") });


                Label Product = new Label();
                Product.SetBinding(Label.TextProperty, "Product");
                Product.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                // As a dynamic resource, the font follows the "FontRegular" resource and updates
                // if that resource is replaced.
                Product.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Product.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Product.SetValue(Grid.ColumnProperty, 0);
                // Only this first column has left padding of 2, which keeps its text off the row
                // edge; the other columns pad only on the right.
                Product.SetValue(Label.PaddingProperty, new Thickness(2, 0, 2, 0));
                det.Children.Add(Product);
                Label Folio = new Label();
                Folio.SetBinding(Label.TextProperty, "Folio");
                Folio.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Folio.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Folio.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Folio.SetValue(Grid.ColumnProperty, 1);
                Folio.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Folio);
                Label Value = new Label();
                Value.SetBinding(Label.TextProperty, "Value");
                Value.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Value.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Value.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Value.SetValue(Grid.ColumnProperty, 2);
                Value.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Value);
                Label Hour = new Label();
                Hour.SetBinding(Label.TextProperty, "T_Hour");
                Hour.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Hour.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                Hour.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                Hour.SetValue(Grid.ColumnProperty, 3);
                Hour.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                det.Children.Add(Hour);


                Label Deposit = new Label();
                Deposit.SetBinding(Label.TextProperty, "Deposit_Header");
                Deposit.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start");
                Deposit.SetDynamicResource(Label.FontFamilyProperty, "FontRegular");
                // Size 10 is one below the other columns' 11 and sits in the narrowest fixed
                // column, 53 units wide.
                Deposit.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("10");
                Deposit.SetValue(Grid.ColumnProperty, 4);
                Deposit.SetValue(Label.PaddingProperty, new Thickness(0, 0, 2, 0));
                // The fully opaque colour (alpha 255) sets this label apart from the plain columns
                // as the tappable one.
                Deposit.SetValue(Label.TextColorProperty, Color.FromRgba(70, 158, 222, 255));
                TapGestureRecognizer ViewDeposit = new TapGestureRecognizer();
                ViewDeposit.Tapped += SelectDepositDetail;
                // The Tapped event's arguments carry this CommandParameter, so the handler gets
                // the row item's Deposito value. This is a different property from the
                // Deposit_Header text the label shows.
                ViewDeposit.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Deposito");
                Deposit.GestureRecognizers.Add(ViewDeposit);
                det.Children.Add(Deposit);

                // Wrapping the grid lets the 6-unit top and bottom padding space rows apart
                // without changing column widths.
                StackLayout mainstk = new StackLayout();
                mainstk.Children.Add(det);
                mainstk.Padding = new Thickness(0, 6, 0, 6);

                // The template must return a Cell, and a ViewCell can host this custom layout.
                return new ViewCell
                {
                    View = mainstk
                };
            });
        }
    }
}
