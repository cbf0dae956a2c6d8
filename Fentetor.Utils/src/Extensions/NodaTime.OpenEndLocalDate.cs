using Fentetor.Utils.Containers;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using JetBrains.Annotations;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static partial class IntervalExtensions
    {
        /// <summary>
        /// Indicates whether the given dates yield a valid interval by value, where a missing
        /// <paramref name="maybeBis"/> denotes an open end.
        /// </summary>
        /// <param name="von">The start date (<c>inclusive</c>).</param>
        /// <param name="maybeBis">The optional end date (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(LocalDate von, Maybe<LocalDate> maybeBis) {
            // With no end the interval is always valid.
            return maybeBis
                .Select(bisValue => von < bisValue)
                .GetOrDefault(true);
        }

        /// <summary>
        /// Indicates whether the given timestamps yield a valid interval by value, where a missing
        /// <paramref name="bis"/> denotes an open end.
        /// </summary>
        /// <param name="von">The start timestamp (<c>inclusive</c>).</param>
        /// <param name="bis">The optional end timestamp (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(LocalDateTime von, Maybe<LocalDateTime> bis) {
            // A present end equal to the start is invalid.
            return bis
                .Select(bisValue => von < bisValue)
                .GetOrDefault(true);
        }

        /// <summary>
        /// Gets the duration between the midnight of <see cref="IOpenEndLocalDateInterval.Von"/> and the
        /// midnight of <see cref="IOpenEndLocalDateInterval.Bis"/>, if the interval has an end.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        public static Maybe<Duration> Dauer([NotNull] this IOpenEndLocalDateInterval @this) {
            // Without an end there is no value, not an infinite duration.
            return @this.Bis.Select(bis => @this.Von.AtMidnight().DurationTo(bis.AtMidnight()));
        }
    }
}
