/*
 * Helpers that place a TimeOfDayPeriod on a calendar date and measure how much of it falls inside
 * a period, day by day through DaySegments.
 */
using System;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Intervals
{
    public static class TimeOfDayPeriodMethods
    {
        /// <summary>
        /// Equal bounds are not single-day, so 08:00-08:00 counts as wrapping, matching its 24-hour
        /// Duration.
        /// </summary>
        public static bool IsSingleDay(this TimeOfDayPeriod timeOfDayPeriod)
        {
            Check.NotNull(timeOfDayPeriod, "timeOfDayPeriod");
            return timeOfDayPeriod.From < timeOfDayPeriod.To;
        }

        public static Period NormalizeToDay(this TimeOfDayPeriod timeOfDayPeriod, DateTime datum)
        {
            Check.NotNull(timeOfDayPeriod, "timeOfDayPeriod");
            var baseDate = datum.Date;
            // A wrapping range ends on the next day: 22:00-02:00 runs from 22:00 on the date to
            // 02:00 the day after.
            var toBaseDate = timeOfDayPeriod.IsSingleDay() ? baseDate : baseDate.AddDays(1);
            return Period.CreateOrThrow(baseDate + timeOfDayPeriod.From, toBaseDate + timeOfDayPeriod.To);
        }

        public static TimeSpan Intersect(this TimeOfDayPeriod timeOfDayPeriod, Period zeitraum)
        {
            Check.NotNull(timeOfDayPeriod, "timeOfDayPeriod");
            Check.NotNull(zeitraum, "zeitraum");

            return zeitraum
                .DaySegments()
                .Sum(ds => timeOfDayPeriod.Intersect(ds));
        }

        public static TimeSpan Intersect(this TimeOfDayPeriod timeOfDayPeriod, DaySegment day)
        {
            Check.NotNull(timeOfDayPeriod, "timeOfDayPeriod");
            Check.NotNull(day, "day");
            var start = timeOfDayPeriod.From.Max(day.TimePeriod.From);
            var end = timeOfDayPeriod.To.Min(day.TimePeriod.To);
            if (timeOfDayPeriod.IsSingleDay())
            {
                return end > start ? (end - start) : TimeSpan.Zero;
            }

            // A wrapping range is split at midnight into start-24:00 and 00:00-end, each clipped
            // to the segment. Example: 22:00-02:00 against a full day gives 2 + 2 = 4 hours;
            // against 23:00-24:00 it gives 1 hour.
            return TimeOfDayPeriod.FromEndOrThrow(start, TimeSpan.FromDays(1)).Intersect(day) +
                   TimeOfDayPeriod.FromEndOrThrow(TimeSpan.FromHours(0), end).Intersect(day);
        }
    }
}
