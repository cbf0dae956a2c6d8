/*
 * Binding converter returning true when the column configuration contains an item whose Name
 * equals the string parameter; no match or wrong value or parameter types give false. Names are
 * compared case-sensitively.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Collections.Generic;
using Fentetor.App2.ViewModels;
using System.Linq;

namespace Fentetor.App2.Functions
{
    public class InSpaltenKonfig2VisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<SpaltenKonfigItem> spalten && parameter is string konfig)
            {     
                return spalten.Any(s => s.Name == konfig);
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
