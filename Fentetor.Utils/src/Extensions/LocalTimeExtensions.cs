using NodaTime;
using SysTime = System.TimeSpan;

namespace Fentetor.Utils.Extensions {
    public static class LocalTimeExtensions {
		/// <summary>
		/// Seconds and smaller parts are dropped, so 08:15:42 becomes 08:15:00.
		/// </summary>
		public static SysTime ToTimeSpan(this LocalTime @this) {
			return new SysTime(@this.Hour, @this.Minute, 0);
		}
	}
}
