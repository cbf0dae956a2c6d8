using Fentetor.Utils.Intervals.Specialized.NodaTime;
using JetBrains.Annotations;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
    // ReSharper disable once InconsistentNaming
    public static partial class IntervalExtensions
    {
        /// <summary>
        /// Gets the duration between the <see cref="IClosedLocalTimeInterval.Von"/> and
        /// <see cref="IClosedLocalTimeInterval.Bis"/> times.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        public static Duration Dauer([NotNull] this IClosedLocalTimeInterval @this) {
            // Period.Between of two times before each other is negative, so a range crossing
            // midnight, or all day, gets the day added.
            var dauer = Period.Between(@this.Von, @this.Bis).ToDuration();
            return @this.IsSingleDay() ? dauer : dauer + Duration.FromDays(1);
        }

        /// <summary>
        /// Places the time interval on the given date; if Von is not before Bis, the end moves to
        /// the next day.
        /// </summary>
        [Pure]
        [NotNull]
        public static IClosedLocalDateTimeInterval NormalizeToDay(
            [NotNull] this IClosedLocalTimeInterval @this, 
            LocalDate datum)
        {
            Check.NotNull(@this, nameof(@this));


            // Equal times count as not a single day, so an all-day interval ends at the same time
            // on the next day.
            var bis = @this.IsSingleDay()
                ? datum
                : datum + Period.FromDays(1)
            ;

            return ClosedLocalDateTimeInterval.CreateOrThrow(
                datum + @this.Von,
                bis + @this.Bis
            );
        }

        /// <summary>
        /// Gets a value indicating whether the given instance covers a single day,
        /// i.e. whether <see cref="IClosedLocalTimeInterval.Von"/> lies before
        /// <see cref="IClosedLocalTimeInterval.Bis"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that values are only valid within ~24 hours (well, 23:59:59.9)
        /// because time is cyclical. Thus, there is another way of retrieving
        /// non-closed intervals: Set both <see cref="IClosedLocalTimeInterval.Von"/> 
        /// and <see cref="IClosedLocalTimeInterval.Bis"/> to the same value x.
        /// </para>
        /// </remarks>
        /// <param name="this">The interval.</param>
        [Pure]
        public static bool IsSingleDay([NotNull] this IClosedLocalTimeInterval @this) {
            // Equal times are not single-day; they mean all day.
            return @this.Von < @this.Bis;
        }

        /// <summary>
        /// Indicates whether the instance denotes an interval that is fully allday,
        /// i.e. <c>Von == Bis</c>.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        public static bool IsAllDay([NotNull] this IClosedLocalTimeInterval @this) {
            // Equal ends cover the whole day, not an empty range.
            return @this.Von == @this.Bis;
        }

        /// <summary>
        /// Indicates whether two intervals intersect.
        /// </summary>
        /// <param name="this">The first interval.</param>
        /// <param name="other">The second interval.</param>
        [Pure]
        public static bool Intersects(
            [NotNull] this IClosedLocalTimeInterval @this, 
            [NotNull] IClosedLocalTimeInterval other)
        {
            // Both intervals must be non-null.
            Check.NotNull(@this, nameof(@this));
            Check.NotNull(other, nameof(other));


            // && binds tighter than ||, so the Von-inequality check only restricts the third case.
            return
                // ..[..].. (Including Von)
                //       ]
                // |.....|
                Contains(@this, other.Von)
                ||
                // ..[..].. (Being allday)
                //   |.|
                IsAllDay(other)
                ||
                // ..[..].. (Partially including, excluding Von)
                //    ]
                //   |..|
                Contains(@this, other.Bis)
                &&
                @this.Von != other.Bis
                ||
                // ..[..].. (Enclosing this one)
                // |......|
                Contains(other, @this.Von);
        }

        /// <summary>
        /// Handles intervals that cross midnight, where the range wraps around.
        /// </summary>
        [Pure]
        public static bool Contains(
            [NotNull] this IClosedLocalTimeInterval @this, 
            LocalTime time)
        {
            // @this must not be null.
            Check.NotNull(@this, nameof(@this));

            // Day-Case:   2 |----]    2
            // Night-Case: 2 ]----|    2

            return @this.IsSingleDay()
                ? @this.Von <= time && time < @this.Bis
                : @this.Von <= time      || time < @this.Bis;
        }
    }
}
