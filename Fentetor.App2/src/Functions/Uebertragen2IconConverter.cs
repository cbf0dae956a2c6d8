/*
 * Picks a status icon file from a transfer flag: green when transferred, yellow otherwise; one-way
 * only.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class Uebertragen2IconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or a non-bool value shows the yellow icon.
            return value is bool uebertragen && uebertragen ? "icon_gruen.png" : "icon_gelb.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
