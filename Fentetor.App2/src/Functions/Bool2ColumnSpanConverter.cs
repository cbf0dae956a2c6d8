/*
 * Binding converter that turns a bool into a grid column span. True gives 1 and false gives 2, so
 * a view can stretch across two columns when the flag is off.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class Bool2ColumnSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool) value == true ? 1 : 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
