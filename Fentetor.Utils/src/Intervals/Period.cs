/*
 * Holds an immutable From/To DateTime pair with From no later than To, compared by value. IsValid
 * is the single check. The internal constructor throws on a failed check, and the Create overloads
 * return an empty Maybe instead. Factory methods build year, month, day, unordered, interval-based
 * and unbounded periods.
 */
using System;
using Fentetor.Utils.Intervals.Specialized.NodaTime;

namespace Fentetor.Utils.Intervals
{
    using Containers;
    using Extensions;

    public sealed class Period : IEquatable<Period>
    {
        internal Period(DateTime from, DateTime to)
        {
            if (!IsValid(from, to))
            {
                // The exception reports "to" as the parameter that is out of range.
                throw new ArgumentOutOfRangeException("to", "from can't be greater than to");
            }

            From = from;
            To = to;
        }

        public DateTime From { get; }

        public DateTime To { get; }

        public override String ToString()
        {
            return String.Format("{0} - {1}", From, To);
        }

        private static Boolean IsValid(DateTime fromArg, DateTime toArg)
        {
            return fromArg <= toArg;
        }

        public Boolean Equals(Period other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
                return true;

            return From.Equals(other.From) && To.Equals(other.To);
        }

        public override Boolean Equals(Object obj)
        {
            if (ReferenceEquals(this, null))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
                return true;

            return obj is Period && Equals((Period) obj);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // The multiplication may overflow and wrap, which unchecked allows. Because the
                // two bounds are weighted differently, a period and its swapped bounds usually
                // hash differently.
                return (From.GetHashCode() * 397) ^ To.GetHashCode();
            }
        }

        public static Boolean operator ==(Period left, Period right)
        {
            // Object.Equals handles nulls before calling the Equals override, so two nulls compare
            // equal and one null compares unequal.
            return Object.Equals(left, right);
        }

        public static Boolean operator !=(Period left, Period right)
        {
            return !Object.Equals(left, right);
        }

        public static Fentetor.Utils.Containers.Maybe<Period> Create(DateTime fromArg, DateTime toArg)
        {
            if (!IsValid(fromArg, toArg))
                return Maybe.None<Period>();

            return Maybe.Some(new Period(fromArg, toArg));
        }

        public static Fentetor.Utils.Containers.Maybe<Period> Create(DateTime? fromArg, DateTime? toArg)
        {
            // A Period is returned only when both nullables have values and are ordered. For
            // example (null, x) gives None, and a reversed pair also gives None.
            return fromArg.FromNullable().SelectMany(from => toArg.FromNullable(), (from, to) => new{from, to})
                          .SelectMany(a => Period.Create(a.from, a.to), (a,p) => p);
        }

        public static Period CreateOrThrow(DateTime fromArg, DateTime toArg)
        {
            return new Period(fromArg, toArg);
        }

        public static Period FromYear(Int32 year)
        {
            // The period runs from January 1 to the Monatsende of December 1 of the same year.
            return new Period(new DateTime(year, 1, 1), new DateTime(year, 12, 1).Monatsende());
        }

        public static Period FromMonth(Int32 year, Int32 month)
        {
            return new Period(new DateTime(year, month, 1), new DateTime(year, month, 1).Monatsende());
        }

        public static Period FromDay(DateTime datum)
        {
            return new Period(datum.Tagesbeginn(), datum.Tagesende());
        }

        public static Period FromUnordered(DateTime one, DateTime two)
        {
            // Min and Max order the two dates, so the constructor check always passes.
            return new Period(one.Min(two), one.Max(two));
        }

        public static Period FromUnordered(DateTime? one, DateTime? two)
        {
            // When the extension returns no value, the start falls back to MinValue and the end to
            // MaxValue. With both arguments null, the result equals Forever.
            return new Period(DateTimeExtensions.Min(one, two).GetValueOrDefault(DateTime.MinValue), DateTimeExtensions.Max(one, two).GetValueOrDefault(DateTime.MaxValue));
        }

        public static Period FromInterval(IClosedLocalDateInterval zeitraum)
        {
            // Bis is moved back one millisecond before the pair is ordered by FromUnordered.
            return FromUnordered(zeitraum.Von.ToDateTimeUnspecified(), zeitraum.Bis.ToDateTimeUnspecified().AddMilliseconds(-1d));
        }

        public static Period Forever
        {
            // Each read of this property builds a new instance, which still compares equal to the
            // others.
            get { return new Period(DateTime.MinValue, DateTime.MaxValue); }
        }

        public Period StartAt(DateTime newFromDate)
        {
            TimeSpan dur = this.Duration();
            // If the duration would carry the end past MaxValue, the end is clamped to MaxValue.
            // For example, a two-day duration starting one day before MaxValue ends at MaxValue.
            DateTime newToDate = (DateTime.MaxValue - dur < newFromDate) ? DateTime.MaxValue : newFromDate + dur;
            return CreateOrThrow(newFromDate, newToDate);
        }
    }
}
