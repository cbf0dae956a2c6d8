/*
 * Lists a culture's full weekday names, rotated so the week starts on a given day, by default the
 * culture's own first day of the week.
 */
namespace Fentetor.Utils.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public static class CultureInfoExtensions
    {
        public static List<string> GetLocalizedDayOfWeekNames(this CultureInfo culture)
            => GetLocalizedDayOfWeekNames(culture, culture.DateTimeFormat.FirstDayOfWeek);

        public static List<string> GetLocalizedDayOfWeekNames(this CultureInfo culture, DayOfWeek startDay)
        {
            var list = culture.DateTimeFormat.DayNames;
            // DayNames starts at Sunday (index 0), so skipping startDay names and appending the
            // skipped ones rotates the list; Monday gives Monday to Saturday, then Sunday.
            var startDayAsInt = Convert.ToInt32(startDay);

            return list
                .Skip(startDayAsInt)
                .Concat(list.Take(startDayAsInt))
                .ToList();
        }
    }
}
