using Fentetor.Utils.Containers;
using RecurrenceCalculator;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Repeats every Interval days on any weekday; all seven day flags are fixed to true.
    /// </summary>
    public sealed class DailyAppointment : IRecurrenceCreator
    {
        private const bool IsSunday = true;
        private const bool IsMonday = true;
        private const bool IsTuesday = true;
        private const bool IsWednesday = true;
        private const bool IsThursday = true;
        private const bool IsFriday = true;
        private const bool IsSaturday = true;
        /// <summary>
        /// Day of month, instance and month of year are never assigned, so they stay null and
        /// become 0 in the pattern.
        /// </summary>
        private readonly int? _dayOfMonth;
        private readonly int? _instance;
        private readonly int? _monthOfYear;

        public DailyAppointment(RecurrenceBase recurrenceBase, int interval)
        {
            RecurrenceBase = recurrenceBase;
            Interval = interval;
        }

        public int Interval { get; }
        public RecurrenceBase RecurrenceBase { get; }

        /// <summary>
        /// The end date is given only when RecurrenceBase holds one; otherwise the series is
        /// bounded by Occurrences.
        /// </summary>
        public IRecurrence BuildRecurrence()
        {
            return AppointmentRecurrence.CreateInstance(_dayOfMonth, IsSunday, IsMonday, IsTuesday, IsWednesday, IsThursday,
                    IsFriday, IsSaturday, _instance, Interval, _monthOfYear, RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(),
                    RecurrenceCalculator.RecurrenceType.Daily, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
        }
    }
}
