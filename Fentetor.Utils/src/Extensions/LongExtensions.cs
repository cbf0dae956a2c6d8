using System;
using System.Collections.Generic;

namespace Fentetor.Utils.Extensions {
	public static class LongExtensions {
		internal static readonly List<string> SizeSuffixes = new List<string> {"bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB"};
		
		/// <summary>
		///     Calculates a human readable size in bytes.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="decimalPlaces" >Number of decimals.</param>
		public static string BytesToPrettySize(this long value, uint decimalPlaces = 1) {
            if (value < 0) { return "-" + BytesToPrettySize(-value, decimalPlaces); }
            if (value == 0) { return "0 bytes"; }
            if (value == 1) { return "1 byte"; }

            // The magnitude is the power of 1024 below the value, so 1536 gives 1 and picks "KB".
            var mag = (int)Math.Log(value, 1024);
            // A shift by mag * 10 is 1024 to the power mag, so 1536 / 1024 gives 1.5.
            var adjustedSize = value / (decimal)(1L << (mag * 10));

            // make adjustment when the value is large enough that it would round up to 1000 or more
            if (Math.Round(adjustedSize, (int) decimalPlaces) >= 1000) {
                // A value that would round to 1000 or more moves up one suffix instead, so 1023.96
                // KB at one decimal shows as 1.0 MB.
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}", adjustedSize, SizeSuffixes[mag]);
        }
    }
}
