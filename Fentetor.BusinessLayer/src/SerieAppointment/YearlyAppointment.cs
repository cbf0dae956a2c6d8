/*
 * Builds a yearly recurrence on a fixed DayOfMonth in the start date's month with the given
 * Interval, via AppointmentRecurrence.CreateInstance.
 */
using RecurrenceCalculator;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.SerieAppointment
{
	public sealed class YearlyAppointment : IRecurrenceCreator
	{
		private readonly int? _instance;

		public YearlyAppointment(RecurrenceBase recurrenceBase, int interval, int dayOfMonth)
		{
			RecurrenceBase = recurrenceBase;
			Interval = interval;
			DayOfMonth = dayOfMonth;
		}

		public int Interval { get; }
		public int DayOfMonth { get; }
		public RecurrenceBase RecurrenceBase { get; }

		/// <summary>
		/// Weekday flags come from DayHelper using only the start date's weekday; an empty EndDate
		/// becomes a null end date.
		/// </summary>
		public IRecurrence BuildRecurrence()
		{
			var dayOfWeek = DayHelper.CreateDayOfWeek(RecurrenceBase.StartDate.DayOfWeek);

			return AppointmentRecurrence.CreateInstance(DayOfMonth, dayOfWeek.Sunday, dayOfWeek.Monday, dayOfWeek.Tuesday, dayOfWeek.Wednesday, dayOfWeek.Thursday, dayOfWeek.Friday, dayOfWeek.Saturday, _instance, Interval, RecurrenceBase.StartDate.Month, RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(), RecurrenceCalculator.RecurrenceType.Yearly, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
		}
	}
}
