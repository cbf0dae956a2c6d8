/*
 * Turns a discount decimal into a visibility flag; ConvertBack throws, so bindings must be
 * one-way.
 */
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class RabattEingegeben2VisibleConverter : IValueConverter
    {
        /// <summary>
        /// A null or non-decimal value, such as a boxed int or double, gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a discount other than 0 is shown.
            return value is decimal rabatt && rabatt != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
