using System.Collections.Generic;
using System.Linq;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using JetBrains.Annotations;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static partial class IntervalExtensions
    {
        /// <summary>
        /// Indicates whether both given dates yield a valid <see cref="IClosedLocalDateInterval"/> by value.
        /// </summary>
        /// <remarks>
        /// See <see cref="ClosedLocalDateInterval.Create(LocalDate,LocalDate)"/> for further information.
        /// </remarks>
        /// <param name="von">The start date (<c>inclusive</c>).</param>
        /// <param name="bis">The end date (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(LocalDate von, LocalDate bis) {
            // Same date for both ends is invalid, since the end date is exclusive.
            return von < bis;
        }

        /// <summary>
        /// Gets the duration between the <paramref name="this"/> 
        /// <see cref="IClosedLocalDateInterval"/>'s <see cref="IClosedLocalDateInterval.Von"/> midnight timestamp
        /// and the <see cref="IClosedLocalDateInterval.Bis"/> midnight timestamp.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        [NotNull]
        public static Duration Dauer([NotNull] this IClosedLocalDateInterval @this) {
            // Dates at midnight give whole days, e.g. 1 to 4 March is three days.
            return @this.Von.AtMidnight().DurationTo(@this.Bis.AtMidnight());
        }

        /// <summary>
        /// Creates a new interval whose start lies the given number of <paramref name="days"/> earlier.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="days">The number of days to extend by.</param>
        [Pure]
        [NotNull]
        public static IClosedLocalDateInterval PreExtendDays(
            [NotNull] this IClosedLocalDateInterval @this,
            uint days) 
        {
            // The uint is cast to int, so a value above int.MaxValue becomes negative and shortens
            // the interval instead.
            return ClosedLocalDateInterval.CreateOrThrow(@this.Von.PlusDays(-(int)days), @this.Bis);
        }

        /// <summary>
        /// Indicates whether the given <paramref name="datum"/> lies between the midnight of
        /// <see cref="IClosedLocalDateInterval.Von"/> (inclusive) and the midnight of
        /// <see cref="IClosedLocalDateInterval.Bis"/> (exclusive).
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="datum">The timestamp to look for.</param>
        [Pure]
        public static bool Contains([NotNull] this IClosedLocalDateInterval @this, LocalDateTime datum) {
            // Any time on the Bis date lies outside, because the end is Bis at midnight.
            return
                @this.Von.AtMidnight() <= datum
                &&
                datum < @this.Bis.AtMidnight();
        }

        /// <summary>
        /// Retrieves the set of days that are included in the given interval, where the
        /// <see cref="IClosedLocalDateInterval.Bis"/> date is excluded.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        [NotNull]
        public static IEnumerable<IClosedLocalDateInterval> Days(
            [NotNull] this IClosedLocalDateInterval @this) 
        {
            Check.NotNull(@this, nameof(@this));

            // Yields one single-day interval per date from Von up to but excluding Bis.
            return @this
                .GenerateDaysFromToExclusive()
                .Select(ClosedLocalDateInterval.FromDate);
        }

        /// <summary>
        /// Retrieves a set of dates that lie within the given <paramref name="zeitraum"/> interval, where the
        /// <see cref="IClosedLocalDateInterval.Bis"/> datetime is included.
        /// </summary>
        /// <param name="zeitraum">The interval.</param>
        [Pure]
        [NotNull]
        public static IEnumerable<LocalDate> GenerateDaysFromToInclusive(
            [NotNull] this IClosedLocalDateInterval zeitraum) 
        {
            Check.NotNull(zeitraum, nameof(zeitraum));

            // Lazy; Bis itself is included, so 1 to 3 March yields three dates.
            return DateTimeExtensions
                .GenerateDaysFrom(zeitraum.Von)
                .TakeWhile(d => d <= zeitraum.Bis);
        }

        /// <summary>
        /// Retrieves a set of dates that lie within the given <paramref name="zeitraum"/> interval, where the
        /// <see cref="IClosedLocalDateInterval.Bis"/> datetime is excluded.
        /// </summary>
        /// <param name="zeitraum">The interval.</param>
        [Pure]
        [NotNull]
        public static IEnumerable<LocalDate> GenerateDaysFromToExclusive(
            [NotNull] this IClosedLocalDateInterval zeitraum) 
        {
            Check.NotNull(zeitraum, nameof(zeitraum));

            // Bis is excluded, so 1 to 3 March yields 1 and 2 March.
            return DateTimeExtensions
                .GenerateDaysFrom(zeitraum.Von)
                .TakeWhile(d => d < zeitraum.Bis);
        }
    }
}
