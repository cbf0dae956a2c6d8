using System.Collections.Generic;
using System.Linq;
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
        /// Indicates whether both given <see cref="LocalDateTime"/> instances yield a valid 
        /// <see cref="IClosedLocalDateTimeInterval"/> by value.
        /// </summary>
        /// <param name="von">The start timestamp (<c>inclusive</c>).</param>
        /// <param name="bis">The end timestamp (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(LocalDateTime von, LocalDateTime bis) {
            return von < bis;
        }

        /// <summary>
        /// Gets the duration between the <paramref name="this"/> <see cref="IClosedLocalDateTimeInterval"/>'s 
        /// <see cref="IClosedLocalDateTimeInterval.Von"/> timestamp and
        /// <see cref="IClosedLocalDateTimeInterval.Bis"/> timestamp.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        [NotNull]
        public static Duration Dauer([NotNull] this IClosedLocalDateTimeInterval @this) {
            return @this.Von.DurationTo(@this.Bis);
        }

        /// <summary>
        /// Indicates whether the timestamps of <paramref name="this"/> 
        /// <see cref="IClosedLocalDateTimeInterval"/> intersect with those of the given
        /// <see cref="LocalDate"/> interval.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="dateInterval">The date interval.</param>
        [Pure]
        public static bool Intersects(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            [NotNull] IClosedLocalDateInterval dateInterval) 
        {
            // Overlap means this ends after the date interval's first midnight and starts before
            // its last midnight; touching ends do not count.
            return
                IncludesVon(@this.Bis, dateInterval.Von.AtMidnight())
                &&
                @this.Von < dateInterval.Bis.AtMidnight();
        }

        /// <summary>
        /// Indicates whether the <paramref name="this"/> <see cref="IClosedLocalDateTimeInterval"/>
        /// intersects with the given <paramref name="dateInterval"/> <see cref="LocalDateTime"/> interval.
        /// </summary>
        /// <param name="this">The first interval.</param>
        /// <param name="dateInterval">The second interval.</param>
        [Pure]
        public static bool Intersects(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            [NotNull] IClosedLocalDateTimeInterval dateInterval) 
        {
            // 1st&2nd: Note that the interval is closed, so we don't want equality (c.f. interval of [x[x)).
            return IncludesVon(@this.Bis, dateInterval.Von)
                   &&
                   IncludesVon(dateInterval.Bis, @this.Von);
        }

        /// <summary>
        /// Indicates whether the <paramref name="this"/> <see cref="IClosedLocalDateTimeInterval"/>
        /// intersects with the given <paramref name="timeInterval"/> <see cref="IClosedLocalTimeInterval"/>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="timeInterval">The time interval.</param>
        [Pure]
        public static bool Intersects(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            [NotNull] IClosedLocalTimeInterval timeInterval) 
        {
            // Both arguments must be non-null; splitting is lazy, so Any stops at the first
            // intersecting day.
            Check.NotNull(@this, nameof(@this));
            Check.NotNull(timeInterval, nameof(timeInterval));


            // Each day piece is compared as a time of day, so the time interval matches on any day
            // the range touches.
            return @this
                .SplitDaily()
                .Any(day => day.Item2.Intersects(timeInterval));
        }

        /// <summary>
        /// Indicates whether the given <paramref name="datum"/> lies within the interval, i.e. at or after
        /// <see cref="IClosedLocalDateTimeInterval.Von"/> and before <see cref="IClosedLocalDateTimeInterval.Bis"/>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="datum">The timestamp to look for.</param>
        [Pure]
        public static bool Contains(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            LocalDateTime datum)
        {
            // Start inclusive, end exclusive.
            return IncludesBis(@this.Von, datum) && IncludesVon(@this.Bis, datum);
        }

        /// <summary>
        /// Indicates whether both <see cref="IClosedLocalDateTimeInterval.Von"/> and
        /// <see cref="IClosedLocalDateTimeInterval.Bis"/> of the <paramref name="other"/>
        /// interval are included within the <paramref name="this"/> interval.
        /// </summary>
        /// <param name="this">The containing interval.</param>
        /// <param name="other">The contained interval.</param>
        [Pure]
        public static bool Contains(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            [NotNull] IClosedLocalDateTimeInterval other)
        {
            return @this.Von <= other.Von
                   && other.Bis <= @this.Bis;
        }

        /// <summary>
        /// Indicates whether the given <paramref name="timeInterval"/>, placed on the date of
        /// <see cref="IClosedLocalDateTimeInterval.Von"/>, lies fully within the given
        /// <paramref name="this"/> <see cref="IClosedLocalDateTimeInterval"/>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="timeInterval">The time interval.</param>
        [Pure]
        public static bool Contains(
            [NotNull] this IClosedLocalDateTimeInterval @this, 
            [NotNull] IClosedLocalTimeInterval timeInterval) 
        {
            Check.NotNull(@this, nameof(@this));
            Check.NotNull(timeInterval, nameof(timeInterval));


            // The time interval is placed on the start date; one that crosses midnight ends on the
            // following day.
            var vonNormalized = NormalizeToDay(timeInterval, @this.Von.Date);
            return Contains(@this, vonNormalized);
        }

        /// <summary>
        /// Truncates the interval at its start and end according to the given
        /// <paramref name="truncateInterval"/>.
        /// </summary>
        /// <param name="interval">The interval to truncate.</param>
        /// <param name="truncateInterval">The bounding date interval.</param>
        [Pure]
        [NotNull]
        public static Maybe<IClosedLocalDateTimeInterval> Truncate(
            [NotNull] this IClosedLocalDateTimeInterval interval,
            [NotNull] IClosedLocalDateInterval truncateInterval) 
        {
            // Create is expected to return no value when the clipped range is empty, for example
            // when the two intervals do not overlap.
            return ClosedLocalDateTimeInterval.Create(
                interval.Von.Max(truncateInterval.Von.AtMidnight()),
                interval.Bis.Min(truncateInterval.Bis.AtMidnight())
            );
        }

        /// <summary>
        /// Splits the given interval at its <see cref="LocalDate"/> endpoints
        /// in days.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that this method will yield only one <see cref="LocalDate"/>
        /// iteration in case the <see cref="LocalDate"/>s of
        /// <see cref="IClosedLocalDateTimeInterval.Von"/> and
        /// <see cref="IClosedLocalDateTimeInterval.Bis"/> are equal.
        /// </para>
        /// </remarks>
        /// <param name="this">The interval.</param>
        [Pure]
        [NotNull, ItemNotNull]
        public static IEnumerable<(LocalDate, IClosedLocalTimeInterval)> SplitDaily(
            [NotNull] this IClosedLocalDateTimeInterval @this) 
        {
            // Lazy: the argument is checked only when enumeration starts.
            Check.NotNull(@this, nameof(@this));

            var currentDateTime = @this.Von;

            // Are we within (or at the end of) the current day.
            if (currentDateTime.Date == @this.Bis.Date)
            {
                // The same date on both ends yields one piece from Von's time to Bis's time.
                yield return (
                    currentDateTime.Date,
                    ClosedLocalTimeInterval.Create(@this.Von.TimeOfDay, @this.Bis.TimeOfDay)
                );

                yield break;
            }

            // Iterate over all days before the last one, each up to midnight
            for (; currentDateTime.Date < @this.Bis.Date; currentDateTime = currentDateTime.PlusDays(1).Date.AtMidnight())
            {
                // Every day before the last ends at midnight; after the first day, each piece
                // starts at midnight of the next date.
                yield return (
                    currentDateTime.Date,
                    ClosedLocalTimeInterval.Create(currentDateTime.TimeOfDay, LocalTime.Midnight)
                );
            }

            // If Bis is exactly midnight, no empty last piece is yielded.
            if (currentDateTime != @this.Bis)
            {
                yield return (
                    currentDateTime.Date,
                    ClosedLocalTimeInterval.Create(currentDateTime.TimeOfDay, @this.Bis.TimeOfDay)
                );
            }
        }

        /// <summary>
        /// Indicates whether the given <paramref name="zeitpunkt"/> is not before the interval start
        /// <paramref name="intervalVon"/>.
        /// </summary>
        /// <param name="intervalVon">The interval start.</param>
        /// <param name="zeitpunkt">The timestamp to check.</param>
        internal static bool IncludesBis(LocalDateTime intervalVon, LocalDateTime zeitpunkt) {
            // The method name refers to the end, but this tests a start bound and includes
            // equality.
            return intervalVon <= zeitpunkt;
        }

        /// <summary>
        /// Indicates whether the given <paramref name="zeitpunkt"/> is before the interval end
        /// <paramref name="intervalBis"/>.
        /// </summary>
        /// <param name="intervalBis">The interval end.</param>
        /// <param name="zeitpunkt">The timestamp to check.</param>
        internal static bool IncludesVon(LocalDateTime intervalBis, LocalDateTime zeitpunkt) {
            // Strictly before, so the end is exclusive.
            return zeitpunkt < intervalBis;
        }
    }
}
