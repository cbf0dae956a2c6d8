/*
 * Turns text into a visibility flag that is true for a non-empty string; one-way only.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class TextVorhanden2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string values give false; text of only whitespace counts as present and gives
            // true.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
