/*
 * Binding converter that shows a bool as localized yes or no text. A null or non-bool value yields
 * an empty string instead of throwing, and converting back is not supported.
 */
using System;
using Fentetor.App2.Resources;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class Bool2JaNeinStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool b)
            {
                if (b == false)
                {
                    return AppResources.Nein;
                }
                return AppResources.Ja;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
