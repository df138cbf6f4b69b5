// Stand-in for Xamarin.Forms.DataGrid: a grid that lists ItemsSource, one header row of Labels
// from the columns' titles and one row per item whose cells bind to each column's PropertyName;
// it is rebuilt when the items, the collection's content or the columns change. Tapping a row
// (or SelectRow) sets SelectedItem and raises ItemSelected while SelectionEnabled is on.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms.DataGrid.Converters;

namespace Xamarin.Forms.DataGrid
{
    public class DataGrid : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid), null,
                propertyChanged: (b, o, n) => ((DataGrid)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DataGrid), null, BindingMode.TwoWay);

        public static readonly BindableProperty HeaderBackgroundProperty = Layout(nameof(HeaderBackground), typeof(Color), Color.Default);
        public static readonly BindableProperty HeaderLabelStyleProperty = Layout(nameof(HeaderLabelStyle), typeof(Style), null);
        public static readonly BindableProperty HeaderHeightProperty = Layout(nameof(HeaderHeight), typeof(int), 40);
        public static readonly BindableProperty RowHeightProperty = Layout(nameof(RowHeight), typeof(int), 40);
        public static readonly BindableProperty BorderThicknessProperty = Layout(nameof(BorderThickness), typeof(Thickness), new Thickness(1));
        public static readonly BindableProperty BorderColorProperty = Layout(nameof(BorderColor), typeof(Color), Color.Black);
        public static readonly BindableProperty RowsBackgroundColorPaletteProperty = Layout(nameof(RowsBackgroundColorPalette), typeof(IColorProvider), null);

        public static readonly BindableProperty SelectionEnabledProperty =
            BindableProperty.Create(nameof(SelectionEnabled), typeof(bool), typeof(DataGrid), true);

        /// <summary>
        /// IsRefreshing is only stored in this stub: it has no pull-to-refresh and no refresh
        /// indicator, both of which the real grid drives from this property.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DataGrid), false, BindingMode.TwoWay);

        /// <summary>
        /// Nothing in this stub reads IsSortable, so tapping a header never sorts the rows, whereas
        /// the real grid sorts by the tapped column when this is set.
        /// </summary>
        public static readonly BindableProperty IsSortableProperty =
            BindableProperty.Create(nameof(IsSortable), typeof(bool), typeof(DataGrid), true);

        private readonly Grid body = new Grid { RowSpacing = 0 };

        public DataGrid()
        {
            var columns = new ObservableCollection<DataGridColumn>();
            columns.CollectionChanged += (s, e) =>
            {
                foreach (DataGridColumn c in e.NewItems ?? new DataGridColumn[0])
                {
                    c.PropertyChanged += (cs, ce) => Rebuild();
                }
                Rebuild();
            };
            Columns = columns;
            Content = new ScrollView { Content = body };
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public ObservableCollection<DataGridColumn> Columns { get; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Color HeaderBackground
        {
            get { return (Color)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public Style HeaderLabelStyle
        {
            get { return (Style)GetValue(HeaderLabelStyleProperty); }
            set { SetValue(HeaderLabelStyleProperty, value); }
        }

        public int HeaderHeight
        {
            get { return (int)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public int RowHeight
        {
            get { return (int)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        public Thickness BorderThickness
        {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public IColorProvider RowsBackgroundColorPalette
        {
            get { return (IColorProvider)GetValue(RowsBackgroundColorPaletteProperty); }
            set { SetValue(RowsBackgroundColorPaletteProperty, value); }
        }

        public bool SelectionEnabled
        {
            get { return (bool)GetValue(SelectionEnabledProperty); }
            set { SetValue(SelectionEnabledProperty, value); }
        }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public bool IsSortable
        {
            get { return (bool)GetValue(IsSortableProperty); }
            set { SetValue(IsSortableProperty, value); }
        }

        /// <summary>The grid's header row (row 0) and item rows as built; each cell is a Label.</summary>
        public Grid Body
        {
            get { return body; }
        }

        /// <summary>What a tap on the row of item does.</summary>
        public void SelectRow(object item)
        {
            if (!SelectionEnabled)
            {
                return;
            }
            SelectedItem = item;
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, IndexOf(item)));
        }

        private static BindableProperty Layout(string name, Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(DataGrid), defaultValue,
                propertyChanged: (b, o, n) => ((DataGrid)b).Rebuild());
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify)
            {
                oldNotify.CollectionChanged -= OnItemsChanged;
            }
            if (newItems is INotifyCollectionChanged newNotify)
            {
                newNotify.CollectionChanged += OnItemsChanged;
            }
            Rebuild();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private int IndexOf(object item)
        {
            int i = 0;
            foreach (var x in ItemsSource ?? new object[0])
            {
                if (Equals(x, item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        private void Rebuild()
        {
            if (Columns == null)
            {
                return;
            }
            body.Children.Clear();
            body.RowDefinitions.Clear();
            body.ColumnDefinitions.Clear();
            body.ColumnSpacing = BorderThickness.HorizontalThickness / 2;
            body.BackgroundColor = BorderColor;
            foreach (var column in Columns)
            {
                body.ColumnDefinitions.Add(new ColumnDefinition { Width = column.Width });
            }

            body.RowDefinitions.Add(new RowDefinition { Height = HeaderHeight });
            for (int c = 0; c < Columns.Count; c++)
            {
                var header = new Label
                {
                    Text = Columns[c].Title,
                    BackgroundColor = HeaderBackground,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center
                };
                if (HeaderLabelStyle != null)
                {
                    header.Style = HeaderLabelStyle;
                }
                body.Children.Add(header, c, 0);
            }

            int row = 0;
            foreach (var item in ItemsSource ?? new object[0])
            {
                row++;
                body.RowDefinitions.Add(new RowDefinition { Height = RowHeight });
                var background = RowsBackgroundColorPalette?.GetColor(row - 1, item) ?? Color.White;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectRow(item);
                for (int c = 0; c < Columns.Count; c++)
                {
                    var cell = new Label
                    {
                        BindingContext = item,
                        BackgroundColor = background,
                        HorizontalTextAlignment = ToTextAlignment(Columns[c].HorizontalContentAlignment),
                        VerticalTextAlignment = ToTextAlignment(Columns[c].VerticalContentAlignment)
                    };
                    if (!string.IsNullOrEmpty(Columns[c].PropertyName))
                    {
                        cell.SetBinding(Label.TextProperty, new Binding(Columns[c].PropertyName, converter: CellTextConverter.Instance));
                    }
                    cell.GestureRecognizers.Add(tap);
                    body.Children.Add(cell, c, row);
                }
            }
        }

        private static TextAlignment ToTextAlignment(LayoutOptions options)
        {
            switch (options.Alignment)
            {
                case LayoutAlignment.Start:
                    return TextAlignment.Start;
                case LayoutAlignment.End:
                    return TextAlignment.End;
                default:
                    return TextAlignment.Center;
            }
        }
    }
}
