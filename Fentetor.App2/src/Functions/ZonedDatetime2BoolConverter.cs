/*
 * Turns a NodaTime ZonedDateTime into a presence flag for bindings; one-way only.
 */
using System;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class ZonedDatetime2BoolConverter : IValueConverter
    {
        /// <summary>
        /// A null ZonedDateTime? boxes to null and, like any other value that is not a
        /// ZonedDateTime, gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset (default) timestamp counts as absent.
            return value is ZonedDateTime zeitstempel && zeitstempel != default(ZonedDateTime);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
