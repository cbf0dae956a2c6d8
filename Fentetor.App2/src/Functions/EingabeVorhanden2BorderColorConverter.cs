/*
 * Binding converter that marks a missing input: null or a blank string gives
 * FentetorStyle.FarbeFentetorRot, any other value Color.Transparent.
 */
using System;
using System.Globalization;
using Fentetor.Apps.Common;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class EingabeVorhanden2BorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // && binds before ||, so a non-null value that is not a string, such as 0, counts as
            // present.
            if (value is string s && string.IsNullOrWhiteSpace(s) || value == null)
            {
                return FentetorStyle.FarbeFentetorRot;
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
