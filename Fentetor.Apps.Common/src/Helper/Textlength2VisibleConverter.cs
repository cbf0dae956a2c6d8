/*
 * A binding converter that yields true only for a string with at least one non-whitespace
 * character. Null, non-string values, and empty or blank text all give false, and ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Helper
{
    public class Textlength2VisibleConverter : IValueConverter
    {
        #region IValueConverter-Member
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string s && !string.IsNullOrWhiteSpace(s);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
