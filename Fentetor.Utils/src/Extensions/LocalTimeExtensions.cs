/*
 * Converts LocalTime to TimeSpan keeping only hours and minutes; seconds are dropped.
 */
using NodaTime;
using System;

namespace Fentetor.Utils.Extensions {
    public static class LocalTimeExtensions {
		public static TimeSpan ToTimeSpan(this LocalTime @this) {
			return new TimeSpan(@this.Hour, @this.Minute, 0);
		}
	}
}
