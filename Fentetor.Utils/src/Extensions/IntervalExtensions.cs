using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Intervals;
using JetBrains.Annotations;
using LocalDate = NodaTime.LocalDate;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extensions for <see cref="IInterval{T}"/> implementations.
    /// </summary>
    public static partial class IntervalExtensions
    {
        /// <summary>
        /// Indicates whether the given interval <paramref name="point"/> falls into
        /// the closed [from, to[ interval (start inclusive, end exclusive).
        /// </summary>
        /// <typeparam name="T">The type being compared.</typeparam>
        /// <param name="interval">The interval to examine.</param>
        /// <param name="point">The point to look for.</param>
        [Pure]
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains<T>([NotNull] this IInterval<T> interval, [NotNull] T point) where T : IComparable<T> {
            // Half-open: the start is included and the end excluded, so a point equal to To is
            // outside.
            return interval.From.CompareTo(point) <= 0
                   &&
                   interval.To.CompareTo(point) > 0;
        }


        /// <summary>
        /// Creates a new <see cref="IInterval{T}"/> whose <see cref="IInterval{T}.From"/> is the
        /// earliest and whose <see cref="IInterval{T}.To"/> is the latest of the
        /// two given <see cref="IInterval{T}"/>s, respectively.
        /// </summary>
        /// <typeparam name="T">Any comparable type.</typeparam>
        /// <typeparam name="TI">The interval type.</typeparam>
        /// <param name="first">The first <see cref="IInterval{T}"/>.</param>
        /// <param name="second">The second <see cref="IInterval{T}"/>.</param>
        /// <param name="makeInterval">The interval factory function.</param>
        [Pure]
        [NotNull]
        public static TI Union<T, TI>([NotNull] this TI first, [NotNull] TI second, [NotNull] Func<T, T, TI> makeInterval
        ) where T : IComparable<T> where TI : class, IInterval<T> {
            // The two intervals need not overlap; any gap between them is covered by the result.
            Check.NotNull(first, nameof(first));
            Check.NotNull(second, nameof(second));
            Check.NotNull(makeInterval, nameof(makeInterval));
            
            var from = first.From.Min(second.From);
            var to = first.To.Max(second.To);

            return makeInterval(from, to);
        }

        /// <summary>
        /// Splits the given <see cref="IInterval{T}"/> at the given point and returns all resulting intervals.
        /// If the given <paramref name="point"/> is not within the interval, only one interval
        /// (the original one) will be passed.
        /// </summary>
        /// <typeparam name="T">The point and endpoint type.</typeparam>
        /// <typeparam name="TI">The interval type.</typeparam>
        /// <param name="interval">The <see cref="IInterval{T}"/>.</param>
        /// <param name="makeInterval">The interval factory function.</param>
        /// <param name="point">The splitting point within the <see cref="IInterval{T}"/>.</param>
        [Pure]
        [NotNull]
        public static IReadOnlyCollection<TI> SplitAt<T, TI>([NotNull] this TI interval, [NotNull] T point,
                                                             [NotNull] Func<T, T, TI> makeInterval
        ) where TI : class, IInterval<T> where T : IComparable<T> {
            Check.NotNull(interval, nameof(interval));
            Check.NotNull(makeInterval, nameof(makeInterval));
            
            // The start point counts as contained, but splitting there would produce an empty
            // first piece From..From, so the original interval is returned alone.
            if (!interval.Contains(point) || interval.From.CompareTo(point) == 0)
                return new List<TI> { interval };

            // The first piece ends at the split point and the second starts there, so both share
            // that point.
            var nextInterval = makeInterval(interval.From, point);
            var prevInterval = makeInterval(point, interval.To);

            return new List<TI> { nextInterval, prevInterval };
        }

        /// <summary>
        /// Gets the the <see cref="IInterval{T}.From"/> value of the interval as <see cref="DateTime"/>.
        /// </summary>
        /// <param name="interval">The interval.</param>
        [Pure]
        public static DateTime DateTimeFrom(this IInterval<LocalDate> interval)
        {
            // The result has midnight time and DateTimeKind.Unspecified.
            return new DateTime(interval.From.Year, interval.From.Month, interval.From.Day);
        }

        /// <summary>
        /// Gets the the <see cref="IInterval{T}.To"/> value of the interval as <see cref="DateTime"/>.
        /// </summary>
        /// <param name="interval">The interval.</param>
        [Pure]
        public static DateTime DateTimeTo(this IInterval<LocalDate> interval)
        {
            return new DateTime(interval.To.Year, interval.To.Month, interval.To.Day);
        }

        /// <summary>
        /// Converts the <paramref name="interval"/> to an interval of type <see cref="IInterval{T}"/> where 
        /// <c>T :</c> <see cref="DateTime"/>.
        /// </summary>
        /// <param name="interval">The interval to convert.</param>
        [Pure]
        public static Period ToPeriod(this IInterval<LocalDate> interval) {
            var from = interval.DateTimeFrom();
            var to = interval.DateTimeTo();

            // Adding one day and then subtracting a millisecond makes the period end at the last
            // millisecond of the To date, e.g. To = 3 May gives 3 May 23:59:59.999.
            to = to.AddDays(1);

            return Period.CreateOrThrow(from, to.AddMilliseconds(-1));
        }
    }
}
