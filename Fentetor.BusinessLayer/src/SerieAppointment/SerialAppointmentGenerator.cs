using System;
using Fentetor.Utils;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    //übernimmt das erstellen eines Serientermines mit Hilfe der anderen
    //im Ordner "SerieAppointment" aufgelisteten Helfer
    public sealed class SerialAppointmentGenerator
    {
        /// <summary>
        /// Stored interval ids; 3 has no creator here.
        /// </summary>
        private const int DailyRecurrenceTypeId = 1;
        private const int WeeklyRecurrenceTypeId = 2;
        private const int MonthlyRecurrenceTypeId = 4;
        private const int YearlyRecurrenceTypeId = 5;
        /// <summary>
        /// A stored instance of -1 means the last occurrence in the month; it is translated to 5
        /// for the calculator.
        /// </summary>
        private const int PriritoLastInstanceOfWeek = -1;
        private const int RecurrenceLastInstanceOfWeek = 5;
        private readonly AppointmentItem _appointmentItem;

        public SerialAppointmentGenerator(AppointmentItem appointmentItem)
        {
            // The item must not be null; every creator below reads from it.
            _appointmentItem = Check.NotNull(appointmentItem, nameof(appointmentItem));
        }

        /// <summary>
        /// Chooses the pattern creator from the item's type id and fields. Cases are tried in
        /// order, so a daily item with IsWeekDays true becomes a Monday-to-Friday series even when
        /// an interval is set.
        /// </summary>
        public IRecurrenceCreator RecurrenceCreator()
        {
            var recurrenceBase = RecurrenceBaseCreator.CreateRecurrenceBase(_appointmentItem);

            var instance = _appointmentItem.Instance == PriritoLastInstanceOfWeek
                ? RecurrenceLastInstanceOfWeek
                : _appointmentItem.Instance;

            switch (_appointmentItem)
            {
                case var value when value.RecurrenceTypeId == DailyRecurrenceTypeId &&
                                    value.IsWeekDays == true:
                    return new WeekDailyAppointment(recurrenceBase);
                case var value when value.RecurrenceTypeId == DailyRecurrenceTypeId &&
                                    value.Interval != null:
                    return new DailyAppointment(recurrenceBase, value.Interval.Value);

                // A weekly series needs the interval and all seven weekday flags; any null flag
                // falls to the exception.
                case var value when value.RecurrenceTypeId == WeeklyRecurrenceTypeId &&
                                    value.Interval != null && value.Monday != null && value.Tuesday != null &&
                                    value.Wednesday != null && value.Thursday != null && value.Friday != null && value.Saturday != null &&
                                    value.Sunday != null:
                    return new WeeklyAppointment(recurrenceBase, value.Interval.Value, value.Monday.Value,
                        value.Tuesday.Value, value.Wednesday.Value, value.Thursday.Value, value.Friday.Value, value.Saturday.Value,
                        value.Sunday.Value);

                // Without an instance the day of month is used, falling back to the start date's
                // day, e.g. 17 for a start on the 17th.
                case var value when value.RecurrenceTypeId == MonthlyRecurrenceTypeId &&
                                    value.Instance == null && value.Interval != null:
                    return new MonthlyAppointment(recurrenceBase, value.DayOfMonth ?? _appointmentItem.StartTime.Day, value.Interval.Value);

                // With an instance the translated value is used, so -1 reaches the creator as 5.
                case var value when value.RecurrenceTypeId == MonthlyRecurrenceTypeId &&
                                    value.Instance != null && value.Interval != null && instance != null:
                    return new MonthInstanceAppointment(recurrenceBase, value.Interval.Value, instance.Value,
                        _appointmentItem.DayOfMonth, _appointmentItem.IsWeekDays);

                // Without a DayOfMonth the start date's day is passed as the third
                // argument.
                case var value when value.RecurrenceTypeId == YearlyRecurrenceTypeId &&
                                    value.Instance == null && value.Interval != null:
                    return new YearlyAppointment(recurrenceBase, value.Interval.Value, value.DayOfMonth ?? _appointmentItem.StartTime.Day);

                case var value when value.RecurrenceTypeId == YearlyRecurrenceTypeId &&
                                    value.Instance != null && value.Interval != null && instance != null:
                    return  new YearInstanceAppointment(recurrenceBase, value.Interval.Value, instance.Value, _appointmentItem.DayOfMonth,
                        _appointmentItem.IsWeekDays);

                // No matching combination, including unknown type ids and missing intervals,
                // throws with the item's recurrence fields listed for diagnosis.
                default:
                    throw new ArgumentException($"TerminerinnerungId: {_appointmentItem.TerminId}" +
                                                $"{Environment.NewLine} StartTime : {_appointmentItem.StartTime}" +
                                                $"{Environment.NewLine}WiederholungsintervallId: {_appointmentItem.RecurrenceTypeId}" +
                                                $"{Environment.NewLine}Wiederholungsfrequenz: {_appointmentItem.Interval}" +
                                                $"{Environment.NewLine}TagDerWoche: {_appointmentItem.Instance}" +
                                                $"{Environment.NewLine}WochentagMontag: {_appointmentItem.Monday}" +
                                                $"{Environment.NewLine}WochentagDienstag: {_appointmentItem.Tuesday}" +
                                                $"{Environment.NewLine}WochentagMittwoch: {_appointmentItem.Wednesday}" +
                                                $"{Environment.NewLine}WochentagDonnerstag: {_appointmentItem.Thursday}" +
                                                $"{Environment.NewLine}WochentagFreitag: {_appointmentItem.Friday}" +
                                                $"{Environment.NewLine}WochentagSamstag: {_appointmentItem.Saturday}" +
                                                $"{Environment.NewLine}WochentagSonntag: {_appointmentItem.Sunday}" +
                                                $"{Environment.NewLine}UnterDerWoche: {_appointmentItem.IsWeekDays}");
            }
        }
    }
}
