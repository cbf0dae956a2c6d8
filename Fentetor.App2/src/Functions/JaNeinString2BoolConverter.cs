/*
 * Converts between the localized yes and no strings and booleans.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Fentetor.App2.Resources;

namespace Fentetor.App2.Functions
{
    public class JaNeinString2BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            // Only the exact AppResources.Ja text gives true; other strings give false, and a null
            // or non-string value gives null.
            return (value as string)?.Equals(AppResources.Ja);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? AppResources.Ja : AppResources.Nein;
        }
    }
}
