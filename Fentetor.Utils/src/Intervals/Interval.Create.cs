/*
 * Builds Interval<T> values from two non-null bounds that must satisfy from strictly below to.
 * CreateOrThrow throws ArgumentException when the bounds are not in that order. Create returns an
 * empty Maybe in that case instead.
 */
using System;

namespace Fentetor.Utils.Intervals
{
    public static class Interval
    {
        private static Boolean Validate<T>(T from, T to) where T : IComparable<T>
        {
            // The comparison is strict, so equal bounds such as 5 and 5 fail validation and
            // zero-length intervals are never created.
            return from.CompareTo(to) < 0;
        }

        public static Interval<T> CreateOrThrow<T>(T from, T to) where T : IComparable<T>
        {
            from.NotNull(nameof(from));
            to.NotNull(nameof(to));
            if (!Validate(from, to))
                throw new ArgumentException("from < to ist nicht gegeben");
            return new Interval<T>(from, to);
        }

        public static Fentetor.Utils.Containers.Maybe<Interval<T>> Create<T>(T from, T to) where T : IComparable<T>
        {
            from.NotNull(nameof(from));
            to.NotNull(nameof(to));
            if (!Validate(from, to))
                return Containers.Maybe.None();
            // The Interval<T> is returned where a Maybe<Interval<T>> is expected, which relies on
            // an implicit conversion to a filled Maybe.
            return new Interval<T>(from, to);
        }
    }
}
