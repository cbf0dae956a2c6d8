// Stand-in for the RecurrenceCalculator library, which NuGet here does not serve: checks a recurrence pattern and expands it into its dates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RecurrenceCalculator
{
    public enum RecurrenceType
    {
        Daily,
        Weekly,
        Monthly,
        MonthNth,
        Yearly,
        YearNth
    }

    public interface IRecurrence
    {
        int DayOfMonth { get; }
        bool Sunday { get; }
        bool Monday { get; }
        bool Tuesday { get; }
        bool Wednesday { get; }
        bool Thursday { get; }
        bool Friday { get; }
        bool Saturday { get; }
        int Instance { get; }
        int Interval { get; }
        int MonthOfYear { get; }
        int Occurrences { get; }
        DateTime StartDate { get; }
        DateTime? EndDate { get; }
        RecurrenceType RecurrenceType { get; }
    }

    /// <summary>
    /// 0 means "not set": Interval 0 is 1, DayOfMonth and MonthOfYear 0 are the start date's, Occurrences 0 leaves
    /// the end to EndDate (inclusive by date). Instance 1-4 picks the n-th day of the month among the flagged
    /// weekdays, 5 the last one; an Instance on Monthly or Yearly makes them MonthNth or YearNth. Dates keep the
    /// start's time of day.
    /// </summary>
    public sealed class Calculator
    {
        private const int LastInstance = 5;

        public string ValidateRecurrence(IRecurrence r)
        {
            if (r == null)
                return "No recurrence given.";
            if (r.Interval < 0)
                return "Interval must not be negative.";
            if (r.Occurrences < 0)
                return "Occurrences must not be negative.";
            if (r.Occurrences == 0 && r.EndDate == null)
                return "Either Occurrences or EndDate must be set.";
            if (r.EndDate < r.StartDate.Date)
                return "EndDate lies before StartDate.";
            if (r.Instance < 0 || r.Instance > LastInstance || (IstNth(r) && r.Instance == 0))
                return "Instance must lie between 1 and 5.";
            if (r.MonthOfYear < 0 || r.MonthOfYear > 12)
                return "MonthOfYear must lie between 1 and 12.";
            var tagesmuster = r.RecurrenceType == RecurrenceType.Daily || r.RecurrenceType == RecurrenceType.Weekly;
            if (!tagesmuster && !IstNth(r) && (r.DayOfMonth < 0 || r.DayOfMonth > 31))
                return "DayOfMonth must lie between 1 and 31.";
            if ((tagesmuster || IstNth(r)) && !Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Any(d => IstGesetzt(r, d)))
                return "No weekday selected.";
            return string.Empty;
        }

        public IEnumerable<DateTime> CalculateOccurrences(IRecurrence r)
        {
            var fehler = ValidateRecurrence(r);
            if (fehler.Length > 0)
                throw new ArgumentException(fehler, nameof(r));
            return Begrenzen(r, Kandidaten(r, Math.Max(r.Interval, 1)));
        }

        private static IEnumerable<DateTime> Begrenzen(IRecurrence r, IEnumerable<DateTime> kandidaten)
        {
            var anzahl = 0;
            foreach (var tag in kandidaten.Where(t => t >= r.StartDate.Date))
            {
                if ((r.EndDate.HasValue && tag > r.EndDate.Value.Date) || (r.Occurrences > 0 && anzahl == r.Occurrences))
                    yield break;
                anzahl++;
                yield return tag + r.StartDate.TimeOfDay;
            }
        }

        /// <summary>
        /// Endless ascending candidate days; weeks start on Monday and count from the start date's week.
        /// </summary>
        private static IEnumerable<DateTime> Kandidaten(IRecurrence r, int intervall)
        {
            var start = r.StartDate.Date;
            switch (r.RecurrenceType)
            {
                case RecurrenceType.Daily:
                    for (var tag = start; ; tag = tag.AddDays(intervall))
                        if (IstGesetzt(r, tag.DayOfWeek))
                            yield return tag;
                case RecurrenceType.Weekly:
                    for (var woche = start.AddDays(-(((int)start.DayOfWeek + 6) % 7)); ; woche = woche.AddDays(7 * intervall))
                        foreach (var tag in Enumerable.Range(0, 7).Select(i => woche.AddDays(i)).Where(t => IstGesetzt(r, t.DayOfWeek)))
                            yield return tag;
                default:
                    var jaehrlich = r.RecurrenceType == RecurrenceType.Yearly || r.RecurrenceType == RecurrenceType.YearNth;
                    var monat = new DateTime(start.Year, jaehrlich && r.MonthOfYear > 0 ? r.MonthOfYear : start.Month, 1);
                    for (; ; monat = monat.AddMonths(jaehrlich ? 12 * intervall : intervall))
                        yield return IstNth(r) ? NterTag(r, monat) : monat.AddDays(Math.Min(r.DayOfMonth > 0 ? r.DayOfMonth : start.Day, DateTime.DaysInMonth(monat.Year, monat.Month)) - 1);
            }
        }

        private static DateTime NterTag(IRecurrence r, DateTime monat)
        {
            var tage = Enumerable.Range(0, DateTime.DaysInMonth(monat.Year, monat.Month)).Select(i => monat.AddDays(i)).Where(t => IstGesetzt(r, t.DayOfWeek)).ToList();
            return r.Instance >= LastInstance ? tage.Last() : tage[r.Instance - 1];
        }

        private static bool IstNth(IRecurrence r)
        {
            return r.RecurrenceType == RecurrenceType.MonthNth || r.RecurrenceType == RecurrenceType.YearNth
                || ((r.RecurrenceType == RecurrenceType.Monthly || r.RecurrenceType == RecurrenceType.Yearly) && r.Instance > 0);
        }

        private static bool IstGesetzt(IRecurrence r, DayOfWeek tag)
        {
            switch (tag)
            {
                case DayOfWeek.Sunday: return r.Sunday;
                case DayOfWeek.Monday: return r.Monday;
                case DayOfWeek.Tuesday: return r.Tuesday;
                case DayOfWeek.Wednesday: return r.Wednesday;
                case DayOfWeek.Thursday: return r.Thursday;
                case DayOfWeek.Friday: return r.Friday;
                default: return r.Saturday;
            }
        }
    }
}
