// Stand-in for Xamarin.Forms.DataGrid: the converter the grid's cells use to show a property's
// value as text (null shows as empty, formattable values in the current culture).
using System;
using System.Globalization;

namespace Xamarin.Forms.DataGrid.Converters
{
    public class CellTextConverter : IValueConverter
    {
        public static readonly CellTextConverter Instance = new CellTextConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value is IFormattable f ? f.ToString(null, culture) : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
