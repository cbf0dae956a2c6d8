/*
 * Hands a ZonedDateTime binding value to CommonFunctions.GetTimeIfTodayOrDateTime and returns its
 * result; one-way only.
 */
using System;
using Fentetor.BusinessLayer.Functions;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class ZonedDatetime2TimeOrDatetimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast gives null for a null value or any other type, and that null is passed
            // on to the helper.
            return CommonFunctions.GetTimeIfTodayOrDateTime(value as ZonedDateTime?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
