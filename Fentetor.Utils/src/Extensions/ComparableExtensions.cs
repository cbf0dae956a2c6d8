/*
 * Pairwise minimum and maximum, clamping to a range, and a comparer that sorts nulls of a value
 * type last, all built on IComparable<T> or the default comparer.
 */
namespace Fentetor.Utils.Extensions
{
    using System;
    using System.Collections.Generic;

    public static class ComparableExtensions
    {
        /// <summary>
        /// On a tie the first argument is returned, and Max below does the same.
        /// </summary>
        public static T Min<T>(this T first, T second)
            where T : IComparable<T>
            => first.CompareTo(second) > 0
                ? second
                : first;

        public static T Max<T>(this T first, T second)
            where T : IComparable<T>
            => first.CompareTo(second) < 0
                ? second
                : first;

        /// <summary>
        /// Gibt einen Comparer zurück, in dem NULL der größte Wert wird.
        /// </summary>
        public static IComparer<T?> NullIsGreatestComparer<T>() where T : struct
            => LambdaComparer.Create<T?>(
                (x, y) =>
                    x == null && y == null
                        ? 0
                        : x == null
                            ? 1
                            : y == null
                                ? -1
                                : Comparer<T>.Default.Compare(x.Value, y.Value));

        /// <summary>
        /// The lower bound is tested first, so if min is above max, a value below min yields min.
        /// For example, 15 clamped to 0..10 gives 10.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max)
            where T : IComparable<T>
        {
            Check.NotNull(val);
            if (val.CompareTo(min) < 0)
            {
                return min;
            }

            if (val.CompareTo(max) > 0)
            {
                return max;
            }

            return val;
        }
    }
}
