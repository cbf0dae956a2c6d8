/*
 * Builds a running-since text: the timestamp is rendered by
 * CommonFunctions.GetTimeIfTodayOrDateTime and inserted into the AppResources.ZeitbuchungAktuell
 * format string; one-way only.
 */
using System;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Functions;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class ZonedDatetime2LaeuftSeitUhrzeitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ZonedDateTime zeitstempel)
            {
                return string.Format(AppResources.ZeitbuchungAktuell, CommonFunctions.GetTimeIfTodayOrDateTime(zeitstempel));
            }
            // Null or any value that is not a ZonedDateTime gives empty text, so the label shows
            // nothing.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
