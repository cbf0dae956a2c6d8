/*
 * Binding converter for a remark field that returns the bound string when it has text. Otherwise
 * it returns the localized prompt, so an empty remark shows an input hint instead of a blank
 * label.
 */
using System;
using Fentetor.App2.Resources;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class BemerkungstextvorhandenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string t)
            {
                if (string.IsNullOrEmpty(t))
                {
                    return AppResources.LabelBitteEingeben;
                }
                return t;
            }
            // Null and any non-string value also fall back to the prompt.
            return AppResources.LabelBitteEingeben;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
