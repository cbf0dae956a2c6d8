using Fentetor.Utils.Containers;
using RecurrenceCalculator;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Builds the "n-th weekday of the month" pattern, e.g. the second Tuesday every 3 months.
    /// </summary>
    public sealed class MonthInstanceAppointment : IRecurrenceCreator
    {
        /// <summary>
        /// A DayOfMonth of -1 means the instance counts any day, so all seven weekday flags are
        /// set.
        /// </summary>
        private const int CheckAllDayValue = -1;
        /// <summary>
        /// Never assigned, so the month of year reaches the pattern as 0.
        /// </summary>
        private readonly int? _monthOfYear;

        public MonthInstanceAppointment(RecurrenceBase recurrenceBase, int interval, int instance, 
            int? dayOfMonth, bool? weekDays)
        {
            RecurrenceBase = recurrenceBase;
            Interval = interval;
            DayOfMonth = dayOfMonth;
            Instance = instance;
            WeekDays = weekDays;
        }

        public int Interval { get; }
        public int? DayOfMonth { get; }
        public int Instance { get; }
        public RecurrenceBase RecurrenceBase { get; }
        public bool? WeekDays { get; }

        public IRecurrence BuildRecurrence()
        {
            var anyDay = CheckAllDayValue == DayOfMonth;
            var dayOfWeek = DayHelper.CreateDayOfWeek(RecurrenceBase.StartDate.DayOfWeek, WeekDays, anyDay);

            return AppointmentRecurrence.CreateInstance(DayOfMonth, dayOfWeek.Sunday, dayOfWeek.Monday, dayOfWeek.Tuesday, 
                    dayOfWeek.Wednesday, dayOfWeek.Thursday, dayOfWeek.Friday, dayOfWeek.Saturday, Instance, Interval, _monthOfYear, 
                    RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(),
                    RecurrenceCalculator.RecurrenceType.Monthly, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
        }
    }
}
