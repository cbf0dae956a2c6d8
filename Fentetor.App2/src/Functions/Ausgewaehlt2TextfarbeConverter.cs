/*
 * Binding converter that picks a text colour from a bool. True gives the shared style's selected
 * colour and false its not-selected colour. Converting back is not supported.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class Ausgewaehlt2TextfarbeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value makes this cast throw.
            if ((bool) value)
            {
                return Apps.Common.FentetorStyle.FarbeAusgewaehlterMa;
            }

            return Apps.Common.FentetorStyle.FarbeNichtAusgewaehlterMa;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
