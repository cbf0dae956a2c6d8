/*
 * Parses strings into Maybe-wrapped values, yielding None rather than throwing on bad input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
	public static class StringParseExtensions {
		public static Maybe<DateTime> TryParseExactDateTime(this string str, string format) {
			// A null format provider makes TryParseExact use the current culture's formatting
			// rules.
			if (!DateTime.TryParseExact(str, format, null, DateTimeStyles.None, out var result)) {
				return Maybe.None();
			}

			return Maybe.Some(result);
		}
		
		
		public static Maybe<int> TryParseInteger(this string str) {			
			if (!int.TryParse(str, out var result)) {
				return Maybe.None();
			}

			return Maybe.Some(result);
		}

		public static Maybe<IReadOnlyCollection<int>> TryParseListOfInt(this string str, char separator) {
			// Null or empty input counts as an empty list, not a failure.
			if (string.IsNullOrEmpty(str)) {
				return Maybe.Some<IReadOnlyCollection<int>>(new List<int>(0).ToListReadOnly());
			}

			var targetString = str.Split(separator);
			var results = new List<int>(targetString.Length);
			
			foreach(var item in targetString) {
				// One unparsable item, including an empty one from adjacent separators, fails the
				// whole list.
				if(!int.TryParse(item, out var parsed)) {
					return Maybe.None();
				}
				
				results.Add(parsed);
			}
			
			return Maybe.Some<IReadOnlyCollection<int>>(results);
		}

		public static Maybe<long> ParsePrettySizeToBytes(this string size, CultureInfo cultureInfo) {
			Check.NotNull(size, nameof(size));
			Check.NotNull(cultureInfo, nameof(cultureInfo));

			var splittedSize = size.Split(' ');

			if (splittedSize.Length != 2) {
				return Maybe.None();
			}

			var index      = LongExtensions.SizeSuffixes.IndexOf(splittedSize[1]);

			if (index < 0) {
				return Maybe.None();
			}

			// The suffix position is the power of 1024, e.g. "MB" at index 2 gives 1048576.
			var multiplier = (long)Math.Pow(1024, index);

			if (long.TryParse(splittedSize[0], NumberStyles.Any, cultureInfo, out var longValue)) {
				return longValue * multiplier;
			}

			// Fractional sizes such as "1.5 KB" land here: 1.5 × 1024 = 1536, with any remainder
			// truncated by the cast.
			if (decimal.TryParse(splittedSize[0], NumberStyles.Any, cultureInfo, out var doubleValue)) {
				return (long)(doubleValue * multiplier);
			}

			return Maybe.None();
		}
	}
}
