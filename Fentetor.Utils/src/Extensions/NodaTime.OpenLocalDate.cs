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
        /// date denotes an open start or end.
        /// </summary>
        /// <param name="maybeVon">The optional start date (<c>inclusive</c>).</param>
        /// <param name="maybeBis">The optional end date (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(Maybe<LocalDate> maybeVon, Maybe<LocalDate> maybeBis) {
            // A missing start or end makes the pair valid.
            return !maybeVon.TryGet(out var von)
                || !maybeBis.TryGet(out var bis)
                || IsValidInterval(von, bis);
        }

        /// <summary>
        /// Gets the duration between the midnight of <see cref="IOpenLocalDateInterval.Von"/> and the
        /// midnight of <see cref="IOpenLocalDateInterval.Bis"/>, if the interval has both a start and an end.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        public static Maybe<Duration> Dauer([NotNull] this IOpenLocalDateInterval @this) {
            // A value is produced only when both ends are present.
            return @this.Von.SelectMany(
                von => @this.Bis,
                (von, bis) => von.AtMidnight().DurationTo(bis.AtMidnight()));
        }

        /// <summary>
        /// Indicates whether the given <paramref name="datum"/> lies within the interval, where a missing
        /// start or end does not restrict it.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="datum">The date to look for.</param>
        [Pure]
        public static bool Contains([NotNull] this IOpenLocalDateInterval @this, LocalDate datum) {
            // Note the argument order: IncludesVon takes the start first, and IncludesBis the end
            // first.
            if (@this.Von.TryGet(out var von)) {
                // With both ends present, the start is inclusive and the end exclusive.
                return @this.Bis.TryGet(out var bis)
                    ? IncludesVon(von, datum) && IncludesBis(bis, datum)
                    : IncludesVon(von, datum);
            }

            // With neither end present, every date is inside.
            return !@this.Bis.TryGet(out var bisOnly) || IncludesBis(bisOnly, datum);
        }

        /// <summary>
        /// Indicates whether the given <paramref name="datum"/> is before the interval end
        /// <paramref name="intervalBis"/>.
        /// </summary>
        /// <param name="intervalBis">The interval end.</param>
        /// <param name="datum">The date to check.</param>
        internal static bool IncludesBis(LocalDate intervalBis, LocalDate datum) {
            // Strictly before, so the end date itself is excluded.
            return datum < intervalBis;
        }

        /// <summary>
        /// Indicates whether the given <paramref name="datum"/> is not before the interval start
        /// <paramref name="intervalVon"/>.
        /// </summary>
        /// <param name="intervalVon">The interval start.</param>
        /// <param name="datum">The date to check.</param>
        internal static bool IncludesVon(LocalDate intervalVon, LocalDate datum) {
            // The start date itself is included.
            return intervalVon <= datum;
        }
    }
}
