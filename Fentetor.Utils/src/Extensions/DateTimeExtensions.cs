/*
 * Helpers for DateTime, DateTimeOffset and NodaTime values: truncation, tolerant parsing,
 * null-aware minimum and maximum, Unix timestamp conversion against 1970-01-01, start and end of
 * year, month and day, lazy day sequences, conversions to and from NodaTime dates, and ISO-8601
 * week calculations. The end-of-period methods return the last millisecond of the period and fall
 * back to DateTime.MaxValue at the top of the range, where adding one more year, month or day
 * would not fit. The day generators are lazy iterators, so nothing is computed until they are
 * enumerated.
 */
namespace Fentetor.Utils.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using global::Fentetor.Utils.Intervals;
    using global::NodaTime;
    using global::NodaTime.Calendars;
    using Period = global::Fentetor.Utils.Intervals.Period;

    public static class DateTimeExtensions
    {
        /// <summary>
        /// Subtracts the remainder of the ticks modulo truncateBy, so 10:37:45 truncated by 15
        /// minutes becomes 10:30:00; a zero span returns the value unchanged instead of dividing by
        /// zero.
        /// </summary>
        public static DateTime Truncate(this DateTime dateTime, TimeSpan truncateBy) =>
            truncateBy == TimeSpan.Zero
                ? dateTime
                : dateTime.AddTicks(-(dateTime.Ticks % truncateBy.Ticks));

        /// <summary>
        /// Uses the current culture's formats and yields null instead of throwing when the text is
        /// null or cannot be read.
        /// </summary>
        public static DateTime? TryParse(string? text) =>
            DateTime.TryParse(text, out var result)
                ? result
                : default;

        /// <summary>
        /// Null and non-date objects yield null, strings go through TryParse, and DateTime values
        /// are returned as they are.
        /// </summary>
        public static DateTime? TryConvert(object? obj)
        {
            if (obj == null)
            {
                return default;
            }

            if (obj is string text)
            {
                return TryParse(text);
            }

            return obj is DateTime dateTime
                ? Convert.ToDateTime(dateTime)
                : default;
        }

        public static TimeSpan Min(TimeSpan first, TimeSpan second) =>
            first < second
                ? first
                : second;

        public static TimeSpan Max(TimeSpan first, TimeSpan second) =>
            first > second
                ? first
                : second;

        public static DateTime Min(DateTime first, DateTime second) =>
            first < second
                ? first
                : second;

        public static DateTime Max(DateTime first, DateTime second) =>
            first > second
                ? first
                : second;

        /// <summary>
        /// A null argument counts as DateTime.MaxValue, so the other value wins; null comes back
        /// only when both are null.
        /// </summary>
        public static DateTime? Min(this DateTime? first, DateTime? second) =>
            !first.HasValue && !second.HasValue
                ? default
                : Min(
                    first ?? DateTime.MaxValue,
                    second ?? DateTime.MaxValue);

        /// <summary>
        /// Here null counts as DateTime.MinValue, so the non-null argument is the maximum.
        /// </summary>
        public static DateTime? Max(this DateTime? first, DateTime? second) =>
            !first.HasValue && !second.HasValue
                ? default
                : Max(
                    first ?? DateTime.MinValue,
                    second ?? DateTime.MinValue);

        /// <summary>
        /// Goes through UtcDateTime, so the offset is applied before ticks since the Unix epoch are
        /// counted.
        /// </summary>
        public static Instant ToInstant(
            this DateTimeOffset dateTimeOffset)
            => Instant.FromUnixTimeTicks(ToUnixTimestampTicks(dateTimeOffset.UtcDateTime));

        /// <summary>
        ///     Konvertiert Datum in Unix-Timestamp
        /// </summary>
        /// <param name="dateTime">Datum, das konveriert wird</param>
        /// <returns>Den Wert des Unix-Timestamp in Sekunden</returns>
        public static long ToUnixTimestamp(this DateTime dateTime) =>
            Convert.ToInt64(Math.Truncate(
                dateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));

        /// <summary>
        ///     Konvertiert Datum in Unix-Timestamp
        /// </summary>
        /// <param name="dateTime">Datum, das konveriert wird</param>
        /// <returns>Den 64-Bit-Wert des Unix-Timestamp</returns>
        public static long ToUnixTimestampMillis(this DateTime dateTime) =>
            Convert.ToInt64(Math.Truncate(
                dateTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds));

        /// <summary>
        ///     Konvertiert Datum in Unix-Timestamp
        /// </summary>
        /// <param name="dateTime">Datum, das konveriert wird</param>
        /// <returns>Den Wert der Ticks des Unix-Timestamp</returns>
        public static long ToUnixTimestampTicks(this DateTime dateTime) =>
            Convert.ToInt64(Math.Truncate(
                (double)dateTime.Subtract(new DateTime(1970, 1, 1)).Ticks));

        /// <summary>
        ///     Konvertiert Unix-Timestamp in Datum
        /// </summary>
        /// <param name="val">Sekunden seit 01.01.1970</param>
        /// <returns>Datum als DateTime.</returns>
        public static DateTime FromUnixTimestamp(long val)
        {
            // The epoch is built with DateTimeKind.Unspecified, so the result carries no UTC
            // marker.
            var result = new DateTime(1970, 1, 1);
            result = result.AddSeconds(val);
            return result;
        }

        public static DateTime FromUnixTimestampMillis(long val)
        {
            var result = new DateTime(1970, 1, 1);
            // For example, 1500 gives 1970-01-01 00:00:01.500.
            result = result.AddMilliseconds(val);
            return result;
        }

        public static DateTime FromUnixTimestampTicks(long val)
        {
            var result = new DateTime(1970, 1, 1);
            // One tick is 100 nanoseconds, so 10,000,000 ticks give one second after the epoch.
            result = result.AddTicks(val);
            return result;
        }

        /// <summary>
        /// Keeps only the year; the time of day is dropped and the result has
        /// DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime Jahresbeginn(this DateTime source) => new DateTime(source.Year, 1, 1);

        public static DateTime Jahresende(this DateTime source)
        {
            var jahresbeginn = source.Jahresbeginn();
            // Returns the last millisecond of the year, such as 2023-12-31 23:59:59.999; in year
            // 9999, adding a year would leave the DateTime range, so DateTime.MaxValue is
            // returned.
            return jahresbeginn.Year == DateTime.MaxValue.Year
                ? DateTime.MaxValue
                : jahresbeginn.Year == DateTime.MinValue.Year
                    ? DateTime.MinValue.AddYears(1).AddMilliseconds(-1)
                    : jahresbeginn.AddYears(1).AddMilliseconds(-1);
        }

        public static DateTime Monatsbeginn(this DateTime source) => new DateTime(source.Year, source.Month, 1);

        public static DateTime Monatsende(this DateTime source)
        {
            var monatsbeginn = source.Monatsbeginn();
            // Any date in December 9999 maps to DateTime.MaxValue, because AddMonths(1) from that
            // month start would overflow; otherwise the result is one millisecond before the next
            // month starts, such as 2024-02-29 23:59:59.999 for February 2024.
            return monatsbeginn >= DateTime.MaxValue.Monatsbeginn()
                ? DateTime.MaxValue
                : monatsbeginn == DateTime.MinValue
                    ? DateTime.MinValue.AddMonths(1).AddMilliseconds(-1)
                    : monatsbeginn.AddMonths(1).AddMilliseconds(-1);
        }

        public static DateTime Tagesbeginn(this DateTime source) => source.Date;

        public static DateTime Tagesende(this DateTime source)
        {
            var tagesbeginn = source.Date;
            // Follows the same pattern per day: 31 December 9999 yields DateTime.MaxValue, and any
            // other day ends at 23:59:59.999.
            return tagesbeginn >= DateTime.MaxValue.Date
                ? DateTime.MaxValue
                : tagesbeginn == DateTime.MinValue
                    ? DateTime.MinValue.AddDays(1).AddMilliseconds(-1)
                    : tagesbeginn.AddDays(1).AddMilliseconds(-1);
        }

        /// <summary>
        /// Returns the full weekday name in the current culture, as the dddd format gives it.
        /// </summary>
        public static string LocalizedDayOfWeek(this DateTime value)
            => value.ToString("dddd", CultureInfo.CurrentCulture);

        /// <summary>
        /// Seconds and all smaller fractions are dropped, and the result has
        /// DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime OhneSekunden(this DateTime value)
            => new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0 /* second */);

        /// <summary>
        /// Yields start's date and every following day, stopping after 31 December 9999 so that
        /// AddDays never leaves the range; callers take as many days as they need.
        /// </summary>
        public static IEnumerable<DateTime> GenerateDaysFrom(DateTime start)
        {
            var day = start.Date;
            while (true)
            {
                yield return day;
                if (day == DateTime.MaxValue.Date)
                {
                    yield break;
                }

                day = day.AddDays(1);
            }
        }

        /// <summary>
        /// Has no end condition of its own, so the caller must bound the enumeration, for example
        /// with Take or TakeWhile.
        /// </summary>
        public static IEnumerable<LocalDate> GenerateDaysFrom(this LocalDate start)
        {
            var day = start;
            while (true)
            {
                yield return day;
                day = day.PlusDays(1);
            }
        }

        public static IEnumerable<DateTime> GenerateDaysFromToInclusive(this Period period)
        {
            Check.NotNull(period);
            // Days start at the date of From and run while the day's midnight is at or before To,
            // so a To of 3 January 12:00 still includes 3 January.
            return GenerateDaysFrom(period.From).TakeWhile(d => d <= period.To);
        }

        public static IEnumerable<DateTime> GenerateDaysFromToExclusive(this Period period)
        {
            Check.NotNull(period);
            // A day is included only if its midnight lies before To, so a To of 3 January 00:00
            // ends the sequence with 2 January.
            return GenerateDaysFrom(period.From).TakeWhile(d => d < period.To);
        }

        /// <summary>
        /// Yields the days strictly before end's date in descending order, down to 1 January 0001;
        /// an end of 2 March 2024 15:00 gives 1 March, then 29 February, and so on.
        /// </summary>
        public static IEnumerable<DateTime> GenerateReverseDaysBefore(DateTime end)
        {
            var day = end.Date;
            while (true)
            {
                // Checked before stepping back, so AddDays(-1) is never called on the first
                // representable day.
                if (day == DateTime.MinValue.Date)
                {
                    yield break;
                }

                day = day.AddDays(-1);
                yield return day;
            }
        }

        /// <summary>
        /// Keeps only the calendar date, in the ISO calendar; time of day and Kind are ignored.
        /// </summary>
        public static LocalDate ToLocalDate(this DateTime dateTime) =>
            new LocalDate(Era.Common, dateTime.Year, dateTime.Month, dateTime.Day);

        /// <summary>
        /// The result is midnight with DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime FromLocalDate(
            this LocalDate localDate)
            => new DateTime(localDate.Year, localDate.Month, localDate.Day);

        /// <summary>
        /// The date is paired with a zero offset, which means midnight UTC.
        /// </summary>
        public static DateTimeOffset FromLocalDateOffset(
            this LocalDate localDate)
            => new DateTimeOffset(localDate.FromLocalDate(), TimeSpan.Zero);

        /// <summary>
        /// Precision below one millisecond is lost, because only fields down to Millisecond are
        /// copied.
        /// </summary>
        public static DateTime FromLocalDateTime(
            this LocalDateTime localDateTime)
            => new DateTime(
                localDateTime.Year, localDateTime.Month, localDateTime.Day, localDateTime.Hour,
                localDateTime.Minute, localDateTime.Second, localDateTime.Millisecond);

        /// <summary>
        /// DateTimeOffset.Ticks counts local clock time, so the truncation aligns to the offset's
        /// wall clock and keeps the offset unchanged.
        /// </summary>
        public static DateTimeOffset Truncate(this DateTimeOffset dateTimeOffset, TimeSpan truncateBy) =>
            truncateBy == TimeSpan.Zero
                ? dateTimeOffset
                : dateTimeOffset.AddTicks(-(dateTimeOffset.Ticks % truncateBy.Ticks));

        public static int KalenderwocheIso8601(
            this DateTime datum)
        {
            var localDate = datum.ToLocalDate();
            // Gives the ISO week number, from 1 to 53, with weeks starting on Monday; 1 January
            // 2021, a Friday, falls in week 53.
            var week = WeekYearRules.Iso.GetWeekOfWeekYear(localDate);
            return week;
        }

        public static DateTime LastDateOfWeekIso8601(this DateTime datum)
        {
            // The ISO week-year is used rather than the calendar year, so 1 January 2021 resolves
            // to week 53 of 2020 and its Sunday, 3 January 2021.
            var jahr = WeekYearRules.Iso.GetWeekYear(LocalDate.FromDateTime(datum));
            var woche = datum.KalenderwocheIso8601();
            var dow = IsoDayOfWeek.Sunday;
            var date = WeekYearRules.Iso.GetLocalDate(jahr, woche, dow);
            return date.FromLocalDate();
        }

        public static DateTime InYearWithSameDayOfWeek(
            this DateTime datum,
            int targetYear)
        {
            // The same month and day must exist in targetYear; new DateTime throws for 29 February
            // in a non-leap year.
            var referenceDate = new DateTime(targetYear, datum.Month, datum.Day);
            // This offset of at most three days turns the target-year date back into datum's
            // weekday. Wednesday 15 March 2023 moved to 2024 lands on Friday 15 March, the
            // distance is -2, and Wednesday 13 March 2024 is returned.
            var dayOfWeekDistance = datum.DayOfWeek.ShortestDistanceTo(referenceDate.DayOfWeek);
            var yearDistance = targetYear - datum.Year;
            return datum
                .AddYears(yearDistance)
                .AddDays(dayOfWeekDistance);
        }
    }
}
