using System;
using NodaTime;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Builds the set of weekday flags the recurrence patterns use from a NodaTime weekday.
    /// </summary>
    public static class DayHelper
    {
        public static DayOfWeek CreateDayOfWeek(IsoDayOfWeek dayOfWeek)
        {
            return SelectOneDay(dayOfWeek);
        }

        /// <summary>
        /// Each weekday case sets its own flag and then jumps to the None case, so exactly one flag
        /// is true; None itself returns all flags false.
        /// </summary>
        private static DayOfWeek SelectOneDay(IsoDayOfWeek dayOfWeek)
        {
            var isSunday = false;
            var isMonday = false;
            var isTuesday = false;
            var isWednesday = false;
            var isThursday = false;
            var isFriday = false;
            var isSaturday = false;

            switch (dayOfWeek)
            {
                case IsoDayOfWeek.Monday: isMonday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Tuesday: isTuesday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Wednesday: isWednesday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Thursday: isThursday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Friday: isFriday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Saturday: isSaturday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.Sunday: isSunday = true;
                    goto case IsoDayOfWeek.None;
                case IsoDayOfWeek.None:
                    return new DayOfWeek(isSunday, isMonday, isTuesday, isWednesday, isThursday, isFriday, isSaturday);
                default:
                    // Any value outside the IsoDayOfWeek members ends up here.
                    throw new ArgumentOutOfRangeException(nameof(dayOfWeek), dayOfWeek, string.Empty);
            }
        }

        /// <summary>
        /// weekDays null with anyDay false gives just the start date's weekday; true gives Monday
        /// to Friday; false gives Saturday and Sunday; null with anyDay true gives all seven days.
        /// </summary>
        public static DayOfWeek CreateDayOfWeek(IsoDayOfWeek dayOfWeek, bool? weekDays, bool anyDay)
        {
            var isSunday = false;
            var isMonday = false;
            var isTuesday = false;
            var isWednesday = false;
            var isThursday = false;
            var isFriday = false;
            var isSaturday = false;

            if (weekDays == null && anyDay == false)
            {
                return SelectOneDay(dayOfWeek);
            }

            if (weekDays != null && weekDays.Value) 
            { 
                isMonday = true;
                isTuesday = true;
                isWednesday = true;
                isThursday = true;
                isFriday = true;
            }
            else if (weekDays != null)
            {
                isSunday = true;
                isSaturday = true;
            }
            else
            {
                isMonday = true;
                isTuesday = true;
                isWednesday = true;
                isThursday = true;
                isFriday = true;
                isSunday = true;
                isSaturday = true;
            }

            return new DayOfWeek(isSunday, isMonday, isTuesday, isWednesday, isThursday, isFriday, isSaturday);
        }
    }
}
