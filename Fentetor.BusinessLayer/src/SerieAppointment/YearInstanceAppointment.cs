/*
 * Builds a yearly recurrence from Interval, Instance, an optional DayOfMonth and an optional
 * WeekDays flag, with the month and starting weekday taken from RecurrenceBase.StartDate.
 */
using RecurrenceCalculator;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.SerieAppointment
{
	public sealed class YearInstanceAppointment : IRecurrenceCreator
	{
		private const int CheckAllDayValue = -1;

		public YearInstanceAppointment(RecurrenceBase recurrenceBase, int interval, int instance, int? dayOfMonth, bool? weekDays)
		{
			RecurrenceBase = recurrenceBase;
			Interval = interval;
			Instance = instance;
			DayOfMonth = dayOfMonth;
			WeekDays = weekDays;
		}

		public int Interval { get; }
		public int? DayOfMonth { get; }
		public RecurrenceBase RecurrenceBase { get; }
		public int Instance { get; }
		public bool? WeekDays { get; }

		/// <summary>
		/// A DayOfMonth of exactly -1 sets the all-day flag for DayHelper, which combines it with
		/// WeekDays and the start date's weekday into the seven weekday flags; a null DayOfMonth
		/// compares unequal. DayOfMonth itself is still passed on unchanged, -1 included.
		/// </summary>
		public IRecurrence BuildRecurrence()
		{
			const int checkAllDayValue = CheckAllDayValue;

			var allDayChecked = checkAllDayValue == DayOfMonth;

			var dayOfWeek = DayHelper.CreateDayOfWeek(RecurrenceBase.StartDate.DayOfWeek, WeekDays, allDayChecked);

			return AppointmentRecurrence.CreateInstance(DayOfMonth, dayOfWeek.Sunday, dayOfWeek.Monday, dayOfWeek.Tuesday, dayOfWeek.Wednesday, dayOfWeek.Thursday, dayOfWeek.Friday, dayOfWeek.Saturday, Instance, Interval, RecurrenceBase.StartDate.Month, RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(), RecurrenceCalculator.RecurrenceType.Yearly, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
		}
	}
}
