/*
 * Two-way converter between a decimal and entry text: the decimal is formatted with the binding
 * culture, and text is read back with comma or point as the separator.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class DecimalSeperatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is decimal d ? d.ToString(culture) : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both ',' and '.' are read as the decimal separator; empty or invalid input gives null.
            var text = (value as string)?.Trim().Replace(',', '.');
            // Example: "1,5" becomes "1.5" and gives 1.5; "1.234,5" becomes "1.234.5", fails to
            // parse and gives null.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var d))
            {
                return d;
            }
            return null;
        }
    }
}
