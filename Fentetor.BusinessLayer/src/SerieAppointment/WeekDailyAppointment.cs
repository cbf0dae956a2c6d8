using Fentetor.Utils.Containers;
using RecurrenceCalculator;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Daily series restricted to Monday to Friday.
    /// </summary>
    public sealed class WeekDailyAppointment : IRecurrenceCreator
    {
        private const bool IsSunday = false;
        private const bool IsMonday = true;
        private const bool IsTuesday = true;
        private const bool IsWednesday = true;
        private const bool IsThursday = true;
        private const bool IsFriday = true;
        private const bool IsSaturday = false;
        /// <summary>
        /// These fields are never assigned, so interval, day, instance and month reach the pattern
        /// as 0.
        /// </summary>
        private readonly int? _dayOfMonth;
        private readonly int? _instance;
        private readonly int? _interval;
        private readonly int? _monthOfYear;

        public WeekDailyAppointment(RecurrenceBase recurrenceBase)
        {
            RecurrenceBase = recurrenceBase;
        }

        public IRecurrence BuildRecurrence()
        {
            return AppointmentRecurrence.CreateInstance(_dayOfMonth, IsSunday, IsMonday, IsTuesday, IsWednesday, IsThursday,
                    IsFriday, IsSaturday, _instance, _interval, _monthOfYear, RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(),
                    RecurrenceCalculator.RecurrenceType.Daily, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
        }

        public RecurrenceBase RecurrenceBase { get; }
    }
}
