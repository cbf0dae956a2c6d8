/*
 * Turns a weekly pattern, an interval plus one flag per weekday, together with the start, end and
 * occurrence settings in RecurrenceBase into an IRecurrence via
 * AppointmentRecurrence.CreateInstance.
 */
using RecurrenceCalculator;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.SerieAppointment
{
	public sealed class WeeklyAppointment : IRecurrenceCreator
	{
		public WeeklyAppointment(RecurrenceBase recurrenceBase, int interval, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday)
		{
			RecurrenceBase = recurrenceBase;
			Interval = interval;
			Monday = monday;
			Tuesday = tuesday;
			Wednesday = wednesday;
			Thursday = thursday;
			Friday = friday;
			Saturday = saturday;
			Sunday = sunday;
		}

		public int Interval { get; }
		public RecurrenceBase RecurrenceBase { get; }
		public bool Monday { get; }
		public bool Tuesday { get; }
		public bool Wednesday { get; }
		public bool Thursday { get; }
		public bool Friday { get; }
		public bool Saturday { get; }
		public bool Sunday { get; }

		/// <summary>
		/// Passes the weekday flags Sunday first, unlike the constructor's Monday-first order, and
		/// leaves day of month, instance and month null. An empty EndDate becomes a null end, and
		/// dates become DateTime values of unspecified kind at midnight.
		/// </summary>
		public IRecurrence BuildRecurrence()
		{
			return AppointmentRecurrence.CreateInstance(null, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, null, Interval, null, RecurrenceBase.Occurrences, RecurrenceBase.StartDate.ToDateTimeUnspecified(), RecurrenceCalculator.RecurrenceType.Weekly, RecurrenceBase.EndDate.IsSome() ? RecurrenceBase.EndDate.GetOrDefault().ToDateTimeUnspecified() : null);
		}
	}
}
