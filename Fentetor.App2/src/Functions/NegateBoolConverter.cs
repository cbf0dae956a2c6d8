/*
 * Inverts a bool in both binding directions, so one converter serves two-way bindings; anything
 * that is not a bool, null included, counts as false and gives true.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class NegateBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
