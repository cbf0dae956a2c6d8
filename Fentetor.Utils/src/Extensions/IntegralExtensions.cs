using System;
using System.Globalization;
using System.Linq;
using Fentetor.Utils.Containers;
using JetBrains.Annotations;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extensions for primitive types.
    /// </summary>
    public static class IntegralExtensions
    {
        /// <summary>
        /// Tries to parse the given text to a <c>bool</c> <c>?</c> value.
        /// </summary>
        /// <param name="text">The text.</param>
        [Pure]
        [ContractAnnotation("text: null => null")]
        public static bool? TryParseBool(this string text) {
            // Null is answered before bool.TryParse, matching the contract annotation.
            if (text == null)
                return null;

            // Only "true" or "false" in any case, optionally padded with whitespace, parse; "1" or
            // "yes" yield null.
            var canParse = bool.TryParse(text, out var result);

            return canParse ? result : default(bool?);
        }
 
        /// <summary>
        /// Tries to parse the given text to a <c>double</c> <c>?</c> value.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="culture">The culture under which the value is to be interpreted.</param>
        [Pure]
        [ContractAnnotation("text: null => null")]
        public static double? TryParseDouble(this string text, [NotNull] CultureInfo culture) {
            Check.NotNull(culture, nameof(culture));

            // NumberStyles.Any allows currency symbols, thousands separators, exponents and
            // parentheses, so e.g. "(1,5)" under a culture with comma decimals gives -1.5.
            var canParse = double.TryParse(text, NumberStyles.Any, culture, out var result);

            return canParse ? result : default(double?);
        }

        /// <summary>
        /// Tries to parse the given text to a <c>decimal</c> <c>?</c> value.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="culture">The culture under which the value is to be interpreted.</param>
        [Pure]
        [ContractAnnotation("text: null => null")]
        public static decimal? TryParseDecimal(this string text, [NotNull] CultureInfo culture) {
            Check.NotNull(culture, nameof(culture));

            // Overflowing text yields null instead of an exception.
            var canParse = decimal.TryParse(text, NumberStyles.Any, culture, out var result);

            return canParse ? result : default(decimal?);
        }

        /// <summary>
        /// Tries to parse the given text to a <c>int</c> <c>?</c> value.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="culture">The culture under which the value is to be interpreted.</param>
        [Pure]
        [ContractAnnotation("text: null => null")]
        public static int? TryParseInt(this string text, [NotNull] CultureInfo culture) {
            Check.NotNull(culture, nameof(culture));

            // Under NumberStyles.Any, text with a fraction such as "1.5" fails for int and yields
            // null.
            var canParse = int.TryParse(text, NumberStyles.Any, culture, out var result);

            return canParse ? result : default(int?);
        }

        /// <summary>
        /// Gets the log10 number of digits of a given <c>int</c>.
        /// </summary>
        /// <param name="n">The <c>int</c>.</param>
        [Pure]
        [ContractAnnotation("n: 0 => null")]
        public static int? NumberOfDigits(this int n) {
            // Uses the absolute value, so the sign is not counted: 12345 gives floor(4.09)+1 = 5,
            // and -7 gives 1; zero has no logarithm and yields null.
            return n != 0
                ? (int?)Math.Floor(Math.Log10(Math.Abs(n))) + 1
                : null;
        }

        /// <summary>
        /// Ensures that a double greater zero (as given by the predicate <c>d => 0 &lt; d</c>).
        /// </summary>
        /// <param name="this">The double to check.</param>
        [Pure]
        public static Maybe<double> EnsureGreaterZero(this double @this) {
            // NaN and zero fail the predicate, as does any negative value.
            return @this.Ensure(d => 0 < d);
        }

        /// <summary>
        /// Performs a division of dividend by divisor, if possible.
        /// </summary>
        /// <param name="dividend">The dividend.</param>
        /// <param name="divisor">
        /// The divisor (which may not be <c>0</c> and also not lead to an <c>OverflowException</c>).
        /// </param>
        [Pure]
        [ContractAnnotation("divisor: 0 => null")]
        public static decimal? Div(this decimal dividend, decimal divisor) {
            // Division can still overflow, e.g. decimal.MaxValue / 0.5 throws; only zero is
            // guarded.
            return divisor != 0 ? dividend / divisor : default(decimal?);
        }

        /// <summary>
        /// Performs a division of dividend by divisor, if possible.
        /// </summary>
        /// <param name="dividend">The dividend.</param>
        /// <param name="divisor">
        /// The divisor (which may not be <c>0</c>).
        /// </param>
        [Pure]
        [ContractAnnotation("divisor: 0 => null")]
        public static int? Div(this int dividend, int divisor) {
            // int.MinValue / -1 still overflows; only a zero divisor yields null.
            return divisor != 0 ? dividend / divisor : default(int?);
        }

        /// <summary>
        /// Performs a division of dividend by divisor, if possible.
        /// </summary>
        /// <param name="dividend">The dividend.</param>
        /// <param name="divisor">
        /// The divisor (which may not be <c>0</c> and also not lead to an <c>OverflowException</c>).
        /// </param>
        [Pure]
        [ContractAnnotation("divisor: 0 => null")]
        public static double? Div(this double dividend, double divisor) {
            // Double division never throws, so infinities and NaN can still result, e.g. 1 /
            // 1e-320.
            return divisor != 0 ? dividend / divisor : default(double?);
        }

        /// <summary>
        /// Converts the given <paramref name="decimal"/> value into a nullable <see cref="double"/>.
        /// </summary>
        /// <param name="decimal">The value to convert.</param>
        [Pure]
        public static double? ToNullableDouble(this decimal? @decimal) {
            // Conversion may lose precision, since decimal holds more significant digits than
            // double.
            return @decimal == null
                ? default(double?)
                : Convert.ToDouble(@decimal.GetValueOrDefault());
        }
    }
}
