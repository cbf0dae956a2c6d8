using Fentetor.Utils.Containers;
using RecurrenceCalculator;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Repeats on a fixed day of month every Interval months.
    /// </summary>
    public sealed class MonthlyAppointment : IRecurrenceCreator
    {
        private readonly int? _instance;
        private readonly int? _monthOfYear;

        public MonthlyAppointment(RecurrenceBase recurrenceBase, int dayOfMonth, int interval)
        {
            DayOfMonth = dayOfMonth;
            Interval = interval;
            RecurrenceBase = recurrenceBase;
        }

        public int DayOfMonth { get; }
        public int Interval { get; }
        public RecurrenceBase RecurrenceBase { get; }

        public IRecurrence BuildRecurrence()
        {
            // Only the start date's weekday flag is set, since the day is chosen by DayOfMonth.
            var dayOfWeek = DayHelper.CreateDayOfWeek(RecurrenceBase.StartDate.DayOfWeek);

            return AppointmentRecurrence.CreateInstance(DayOfMonth, dayOfWeek.Sunday, dayOfWeek.Monday, dayOfWeek.Tuesday,
                    dayOfWeek.Wednesday, dayOfWeek.Thursday, dayOfWeek.Friday, dayOfWeek.Saturday, 
                    _instance, Interval, _monthOfYear, RecurrenceBase.Occurrences,
                    RecurrenceBase.StartDate.ToDateTimeUnspecified(), RecurrenceCalculator.RecurrenceType.Monthly, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
        }
    }
}
