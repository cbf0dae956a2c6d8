using RecurrenceCalculator;
using System;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Immutable recurrence pattern handed to the RecurrenceCalculator; every nullable number is
    /// stored as 0 when absent.
    /// </summary>
    public sealed class AppointmentRecurrence : IRecurrence
    {
        private const int DefaultValue = 0;

        /// <summary>
        /// Private so that instances are built only through CreateInstance.
        /// </summary>
        private AppointmentRecurrence(int? dayOfMonth,
            bool sunday,
            bool monday,
            bool tuesday,
            bool wednesday,
            bool thursday,
            bool friday,
            bool saturday,
            int? instance,
            int? interval,
            int? monthOfYear,
            int? occurrences,
            DateTime startDate,
            RecurrenceCalculator.RecurrenceType recurrenceType,
            DateTime? endDate)
        {
            // A missing day, instance, interval, month or occurrence count becomes 0, so the
            // calculator never sees null; 0 has to be read as "not set".
            DayOfMonth = dayOfMonth ?? DefaultValue;
            Instance = instance ?? DefaultValue;
            Interval = interval ?? DefaultValue;
            MonthOfYear = monthOfYear ?? DefaultValue;
            Occurrences = occurrences ?? DefaultValue;
            Sunday = sunday;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            StartDate = startDate;
            RecurrenceType = recurrenceType;
            // EndDate alone stays nullable, so a series may end by count, by date or by neither.
            EndDate = endDate;
        }

        public int DayOfMonth { get; }
        public bool Sunday { get; }
        public bool Monday { get; }
        public bool Tuesday { get; }
        public bool Wednesday { get; }
        public bool Thursday { get; }
        public bool Friday { get; }
        public bool Saturday { get; }
        public int Instance { get; }
        public int Interval { get; }
        public int MonthOfYear { get; }
        public int Occurrences { get; }
        public DateTime StartDate { get; }
        public RecurrenceCalculator.RecurrenceType RecurrenceType { get; }
        public DateTime? EndDate { get; }

        /// <summary>
        /// Factory that passes every argument unchanged to the private constructor.
        /// </summary>
        public static AppointmentRecurrence CreateInstance(int? dayOfMonth,
            bool sunday,
            bool monday,
            bool tuesday,
            bool wednesday,
            bool thursday,
            bool friday,
            bool saturday,
            int? instance,
            int? interval,
            int? monthOfYear,
            int? occurrences,
            DateTime startDate,
            RecurrenceCalculator.RecurrenceType recurrenceType,
            DateTime? endDate)
        {
            return new AppointmentRecurrence(dayOfMonth, sunday, monday, tuesday, wednesday, 
                thursday, friday, saturday, instance, interval, monthOfYear, occurrences, 
                startDate, recurrenceType, endDate);
        }
    }
}
