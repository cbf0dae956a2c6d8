/*
 * Binding converter returning the Label of the first column configuration item whose Name equals
 * the string parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class SpaltenKonfig2StringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<SpaltenKonfigItem> spalten && parameter is string konfig)
            {
                // No match, a null Label or wrong input types all give an empty string.
                return spalten.FirstOrDefault(s => s.Name == konfig)?.Label ?? "";
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
