using Fentetor.Utils.Containers;
using NodaTime;
using NodaTime.Extensions;
using System;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Works out the start, occurrence count and end date shared by all series types.
    /// </summary>
    public static class RecurrenceBaseCreator
    {
        private const int MinimumNumberOfOccurrence = 0;
        private const int DefaultInterval = 1;
        /// <summary>
        /// Padding added to the interval when neither a count nor an end date is set, so an open
        /// series still has a finite end.
        /// </summary>
        private const int ExtraDayNumber = 10;
        private const int ExtraMonthNumber = 12;
        private const int ExtraYearNumber = 10;
        private const int WeekDayNumber = 7;

        public static RecurrenceBase CreateRecurrenceBase(AppointmentItem appointmentItem)
        {
            return CreateRecurrenceBase(appointmentItem.Interval, appointmentItem.RecurrenceType, 
                appointmentItem.Occurrence, appointmentItem.StartTime, appointmentItem.EndDate);
        }

        public static RecurrenceBase CreateRecurrenceBase(int? appointmentItemInterval, 
            RecurrenceType appointmentItemRecurrenceType, int? appointmentItemOccurrence, 
            LocalDateTime appointmentItemStartTime, Maybe<LocalDate> appointmentItemEndDate)
        {
            // A missing interval counts as 1.
            var interval = appointmentItemInterval ?? DefaultInterval;
            var endDate = GetEndDate(appointmentItemOccurrence, appointmentItemEndDate, interval, appointmentItemRecurrenceType);
            return new RecurrenceBase(appointmentItemStartTime, appointmentItemOccurrence, endDate);
        }

        private static Maybe<LocalDateTime> GetEndDate(int? occurrences, Maybe<LocalDate> endDate, 
            int interval, RecurrenceType recurrenceType)
        {
            // A positive count bounds the series, so no end date is set; a count of 0 or null
            // falls through.
            if (occurrences != null && occurrences.Value > MinimumNumberOfOccurrence)
            {
                return Maybe.None<LocalDateTime>();
            }

            if (endDate.TryGet(out var z))
            {
                // A given end date is taken at midnight of that day.
                return z.ToDateTimeUnspecified().ToLocalDateTime();
            }

            LocalDateTime value;

            switch (recurrenceType)
            {
                case RecurrenceType.Daily:
                    // Fallback ends are relative to the current local clock, e.g. daily with
                    // interval 2 ends 12 days from now, weekly with interval 2 ends (2 + 10) * 7 =
                    // 84 days from now.
                    value = DateTime.Now.AddDays(interval + ExtraDayNumber).ToLocalDateTime();
                    break;
                case RecurrenceType.Weekly:
                    value = DateTime.Now.AddDays((interval + ExtraDayNumber) * WeekDayNumber).ToLocalDateTime();
                    break;
                case RecurrenceType.Monthly:
                    value = DateTime.Now.AddMonths(interval + ExtraMonthNumber).ToLocalDateTime();
                    break;
                case RecurrenceType.Yearly:
                    value = DateTime.Now.AddYears(interval + ExtraYearNumber).ToLocalDateTime();
                    break;
                default:
                    // Regular and any other type have no fallback end and throw.
                    throw new ArgumentException();
            }
            return value;
        }

        /// <summary>
        /// Maps stored interval ids to types: null is Regular, 1 daily, 2 weekly, 4 monthly, 5
        /// yearly; every other id is treated as daily.
        /// </summary>
        public static RecurrenceType GetRecurrenceType(int? intervalId)
        {
            switch (intervalId)
            {
                case null: return RecurrenceType.Regular;
                case 1: return RecurrenceType.Daily;
                case 2: return RecurrenceType.Weekly;
                case 4: return RecurrenceType.Monthly;
                case 5: return RecurrenceType.Yearly;
                default:
                    return RecurrenceType.Daily;
            }
        }
    }
}
