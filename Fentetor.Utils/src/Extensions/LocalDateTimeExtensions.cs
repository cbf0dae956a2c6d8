/*
 * Extensions on NodaTime LocalDateTime for the gap between two values and for dropping sub-second
 * precision.
 */
using NodaTime;

namespace Fentetor.Utils.Extensions {
	public static class LocalDateTimeExtensions {
		public static Duration DurationTo(this LocalDateTime @this, LocalDateTime other) {
			var instantOfThis  = @this.InUtc().ToInstant();
			var instantOfOther = other.InUtc().ToInstant();
			
			// Larger minus smaller keeps the result non-negative, whichever argument is earlier.
			return instantOfThis.Max(instantOfOther) - instantOfThis.Min(instantOfOther);
		}
		
		public static LocalDateTime TruncateToSeconds(this LocalDateTime @this) {
			return new LocalDateTime(@this.Year, @this.Month, @this.Day, @this.Hour, @this.Minute, @this.Second);
		}
	}
}
