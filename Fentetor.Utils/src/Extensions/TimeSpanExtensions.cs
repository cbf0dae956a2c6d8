using System;
using NodaTime;

namespace Fentetor.Utils.Extensions {
	public static class TimeSpanExtensions {
		/// <summary>
        /// Calculates Absolute of a TimeSpan.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static TimeSpan Abs(this TimeSpan timeSpan) {
            // TimeSpan.MinValue has no positive counterpart, so negating it overflows.
            if (timeSpan < TimeSpan.Zero) {
                return (TimeSpan.Zero - timeSpan);
            } else {
                return timeSpan;
            }
        }

        /// <summary>
        /// Calculated time in hours with decimals
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static decimal ToIndustriezeit(this TimeSpan time) {
            // Returns hours as a decimal rounded to two places, so 1 h 30 min gives 1.5 and 20
            // minutes gives 0.33. Rounding uses Math.Round's default banker's rounding.
            return Math.Round(((decimal)time.TotalSeconds / 3600), 2);
        }

		/// <summary>
		///     In NodaTime, TimeSpans are only defined as util for Duration objects, which store times in EPOCH cycles, whereas
		///     LocalTime rather is usefull in human readable context.
		///     This method converts a TimeSpan object to a LocalTime.
		/// </summary>
		/// <param name="timeSpan"></param>
		/// <returns></returns>
		public static LocalTime ToLocalTime(this TimeSpan timeSpan) =>
			LocalTime.FromTicksSinceMidnight(
				timeSpan.Subtract(TimeSpan.FromDays(timeSpan.Days)).Ticks
			);
	}
}
