/*
 * Extension methods for Period, a DateTime range whose From and To both count as inside. They
 * cover union, intersection, subtraction, overlap and containment tests, query expressions, and
 * splitting a period into day, month and year pieces. The overlap tests build on the inclusive
 * Contains(Period, DateTime), so periods that only touch count as intersecting. Time-of-day ranges
 * are first placed on a date with NormalizeToDay. Merge folds a sequence that MergeAscendingly has
 * sorted by start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using Fentetor.Utils.Intervals.Specialized.NodaTime;

namespace Fentetor.Utils.Intervals
{
    public static class PeriodMethods
    {
        /// <summary>
        /// Returns the smallest period covering both, from the earlier start to the later end; the
        /// inputs need not overlap, so [1, 3] and [7, 9] give [1, 9], gap included.
        /// </summary>
        public static Period Union(this Period first, Period second)
        {
            Check.NotNull(first, "first");
            Check.NotNull(second, "second");

            var from = first.From.Min(second.From);
            var to = first.To.Max(second.To);
            return new Period(from, to);
        }

        /// <summary>
        /// Takes the later start and the earlier end, which only forms a valid range after the
        /// overlap check below.
        /// </summary>
        public static Maybe<Period> Intersect(this Period first, Period second)
        {
            Check.NotNull(first, "first");
            Check.NotNull(second, "second");

            if (!first.Intersects(second))
            {
                return Maybe.None<Period>();
            }

            var from = first.From.Max(second.From);
            var to = first.To.Min(second.To);
            return Maybe.Some(new Period(from, to));
        }

        /// <summary>
        /// True when either end of second lies inside first, or second starts no later and ends no
        /// earlier than first; the last case catches a second that encloses first and so has
        /// neither end inside it.
        /// </summary>
        public static bool Intersects(this Period first, Period second)
        {
            Check.NotNull(first, "first");
            Check.NotNull(second, "second");

            return first.Contains(second.From) || first.Contains(second.To) ||
                   second.From <= first.From && first.To <= second.To;
        }

        public static bool Intersects(this Period first, IClosedLocalDateTimeInterval second)
        {
            Check.NotNull(first, "first");
            Check.NotNull(second, "second");

            return first.Contains(second.Von.FromLocalDateTime()) || first.Contains(second.Bis.FromLocalDateTime()) ||
                   second.Von.FromLocalDateTime() <= first.From && first.To <= second.Bis.FromLocalDateTime();
        }

        /// <summary>
        /// Strict variant: an end must lie strictly inside first, or second must strictly enclose
        /// it, so [1, 5] and [5, 9] give false here but true in Intersects.
        /// </summary>
        public static bool IntersectsExcludingBoth(this Period first, Period second)
        {
            Check.NotNull(first, "first");
            Check.NotNull(second, "second");

            return first.ContainsExcludingBoth(second.From) || first.ContainsExcludingBoth(second.To) ||
                   second.From < first.From && first.To < second.To;
        }

        /// <summary>
        /// Places the time-of-day range on each day from GenerateDaysFromToInclusive; a wrapping
        /// range such as 22:00-02:00 then ends on the following day, and any placement overlapping
        /// the period gives true.
        /// </summary>
        public static bool Intersects(this Period period, TimeOfDayPeriod timeOfDayPeriod)
        {
            Check.NotNull(period, "period");
            Check.NotNull(timeOfDayPeriod, "timeOfDayPeriod");

            return period
                .GenerateDaysFromToInclusive()
                .Select(timeOfDayPeriod.NormalizeToDay)
                .Any(period.Intersects);
        }

        /// <summary>
        /// Returns an expression tree rather than a delegate so it can be inspected or translated
        /// by a query provider; the lambda applies the same three-way overlap test as Intersects to
        /// the other range's start and end.
        /// </summary>
        public static Expression<Func<DateTime, DateTime, bool>> IntersectsExpr(this Period period)
        {
            Check.NotNull(period, "period");
            var datumVon = period.From;
            var datumBis = period.To;
            return (otherVon, otherBis) =>
                datumVon <= otherVon && otherVon <= period.To ||
                datumVon <= otherBis && otherBis <= period.To ||
                otherVon <= datumVon && datumBis <= otherBis;
        }

        /// <summary>
        /// Returns the minuend unchanged when they do not overlap and None when the subtrahend
        /// covers it; otherwise it keeps the piece before the subtrahend if the minuend starts
        /// earlier, else the piece after it. Example: [1, 10] minus [5, 15] gives [1, 5]; [5, 15]
        /// minus [1, 10] gives [10, 15].
        /// </summary>
        public static Maybe<Period> Subtract(this Period minuend, Period subtrahend)
        {
            Check.NotNull(minuend, "minuend");
            Check.NotNull(subtrahend, "subtrahend");

            if (!minuend.Intersects(subtrahend))
            {
                return Maybe.Some(minuend);
            }

            if (subtrahend.Contains(minuend))
            {
                return Maybe.None<Period>();
            }
            
            // A shared start leaves nothing before the subtrahend, so that case falls through to
            // the trailing piece: [1, 10] minus [1, 4] gives [4, 10].
            if ((minuend.Contains(subtrahend) || minuend.From <= subtrahend.From) && minuend.From != subtrahend.From)
            {
                return Period.Create(minuend.From, subtrahend.From);
            }

            return Period.Create(subtrahend.To, minuend.To);
        }

        public static TimeSpan Duration(this Period period)
        {
            Check.NotNull(period, "period");

            return period.To - period.From;
        }

        /// <summary>
        /// Both bounds drop their time of day, so 10:30 on one day to 23:59 on the next becomes
        /// midnight to midnight of those days.
        /// </summary>
        public static Period TruncateTime(this Period period)
        {
            Check.NotNull(period, "period");

            return new Period(period.From.Date, period.To.Date);
        }

        public static bool Contains(this Period period, DateTime date)
        {
            Check.NotNull(period, "period");

            return period.From <= date && date <= period.To;
        }

        /// <summary>
        /// A date equal to From or To gives false.
        /// </summary>
        public static bool ContainsExcludingBoth(this Period period, DateTime date)
        {
            Check.NotNull(period, "period");

            return period.From < date && date < period.To;
        }

        public static bool Contains(this Period container, Period containee)
        {
            Check.NotNull(container, "container");
            Check.NotNull(containee, "containee");

            return container.Contains(containee.From) && container.Contains(containee.To);
        }

        public static bool Contains(this Period container, IClosedLocalDateTimeInterval containee)
        {
            Check.NotNull(container, "container");

            Check.NotNull(containee, "containee");

            return container.Contains(containee.Von.FromLocalDateTime()) && container.Contains(containee.Bis.FromLocalDateTime());
        }

        /// <summary>
        /// The range is placed on the container's first day only, so a range held on a later day
        /// but not the first gives false.
        /// </summary>
        public static bool Contains(this Period container, TimeOfDayPeriod containee)
        {
            Check.NotNull(container, "container");
            Check.NotNull(containee, "containee");

            var containeeOnDay = containee.NormalizeToDay(container.From);
            return container.Contains(containeeOnDay);
        }

        public static bool Contains(this Period container, IClosedLocalTimeInterval containee)
        {
            Check.NotNull(container, "container");
            Check.NotNull(containee, "containee");

            var containeeOnDay = containee.NormalizeToDay(container.From.ToLocalDate());
            return container.Contains(containeeOnDay);
        }

        /// <summary>
        /// Only the copied locals are captured, so the tree holds the two DateTime values and no
        /// reference to period.
        /// </summary>
        public static Expression<Func<DateTime, bool>> ContainsExpr(this Period period)
        {
            Check.NotNull(period, "period");
            var from = period.From;
            var to = period.To;
            return datum => from <= datum && datum <= to;
        }

        /// <summary>
        /// Both halves share the split date, so splitting at From gives a first half with equal
        /// bounds.
        /// </summary>
        public static Maybe<Tuple<Period, Period>> SplitAt(this Period period, DateTime datum)
        {
            Check.NotNull(period, "period");

            if (!period.Contains(datum))
            {
                return Maybe.None<Tuple<Period, Period>>();
            }

            var before = new Period(period.From, datum);
            var after = new Period(datum, period.To);
            return Maybe.Some(Tuple.Create(before, after));
        }

        /// <summary>
        /// Yields one DaySegment per calendar day the period touches. Example: Monday 22:00 to
        /// Wednesday 03:00 gives Monday 22:00-24:00, Tuesday 00:00-24:00 and Wednesday 00:00-03:00.
        /// </summary>
        public static IEnumerable<DaySegment> DaySegments(this Period period)
        {
            Check.NotNull(period, "period");
            
            var start = period.From.TimeOfDay;
            var day = period.From.Date;
            // day is a date at midnight, so end is 24:00 here and after each step.
            var end = day.TimeOfDay + TimeSpan.FromDays(1.0);
            while (day < period.To.Date)
            {
                yield return new DaySegment(day, TimeOfDayPeriod.FromEndOrThrow(start, end));
                start = day.TimeOfDay;
                day = day.AddDays(1.0);
                end = day.TimeOfDay + TimeSpan.FromDays(1.0);
            }

            // Covers the last day up to To's time; a period within one day skips the loop and
            // yields only this segment, and when To is exactly midnight start equals its time and
            // no empty segment is added.
            if (end > period.To.TimeOfDay)
            {
                if (start != period.To.TimeOfDay)
                {
                    yield return new DaySegment(day, TimeOfDayPeriod.FromEndOrThrow(start, period.To.TimeOfDay));
                }
            }
        }

        public static IEnumerable<MonthSegment> MonthSegments(this Period period)
        {
            return period.MonthSegments(DateTimeExtensions.Monatsbeginn);
        }

        /// <summary>
        /// Cuts the period at each month start from getMonthBegin, leading with a piece when that
        /// start lies after From. With a function returning the first of the month, 10 Jan to 15
        /// Mar gives 10 Jan-1 Feb, 1 Feb-1 Mar and 1 Mar-15 Mar.
        /// </summary>
        public static IEnumerable<MonthSegment> MonthSegments(this Period period,
            Func<DateTime, DateTime> getMonthBegin)
        {
            Check.NotNull(period, "period");
            var von = period.From;
            var beginOfMonth = getMonthBegin(period.From);
            if (von < beginOfMonth && beginOfMonth < period.To)
            {
                yield return new MonthSegment(von, beginOfMonth);
                von = beginOfMonth;
            }

            beginOfMonth = beginOfMonth.AddMonths(1);
            while (beginOfMonth <= period.To.Date)
            {
                yield return new MonthSegment(von, beginOfMonth);
                von = beginOfMonth;
                beginOfMonth = getMonthBegin(beginOfMonth).AddMonths(1);
            }

            // The remainder is added only when non-empty; a To exactly on a month start was
            // already closed by the loop.
            if (beginOfMonth > period.To && von < period.To)
            {
                yield return new MonthSegment(von, period.To);
            }
        }

        public static IEnumerable<YearSegment> YearSegments(this Period period)
        {
            return period.YearSegments(DateTimeExtensions.Jahresbeginn);
        }

        /// <summary>
        /// Same cutting scheme as MonthSegments, stepping by years.
        /// </summary>
        public static IEnumerable<YearSegment> YearSegments(this Period period, Func<DateTime, DateTime> getYearBegin)
        {
            Check.NotNull(period, "period");
            var von = period.From;
            var beginOfYear = getYearBegin(period.From);
            if (von < beginOfYear && beginOfYear < period.To)
            {
                yield return new YearSegment(von, beginOfYear);
                von = beginOfYear;
            }

            beginOfYear = beginOfYear.AddYears(1);
            while (beginOfYear <= period.To.Date)
            {
                yield return new YearSegment(von, beginOfYear);
                von = beginOfYear;
                beginOfYear = getYearBegin(beginOfYear).AddYears(1);
            }

            if (beginOfYear > period.To && von < period.To)
            {
                yield return new YearSegment(von, period.To);
            }
        }

        /// <summary>
        /// Sorting by start, then end, lets Merge keep the running period's start as the merged
        /// start.
        /// </summary>
        public static IEnumerable<Period> MergeAscendingly(this IEnumerable<Period> source,
            Func<Period, Period, bool> mergeDecider)
        {
            var orderedSource = source.OrderBy(p => p.From)
                .ThenBy(p => p.To);
            return orderedSource.Merge(mergeDecider);
        }

        /// <summary>
        /// Extends a running period while mergeDecider, given it and the next period, returns true;
        /// on false the running period is emitted and the next starts a new run. Input order is
        /// used as given, and an empty source yields nothing.
        /// </summary>
        public static IEnumerable<Period> Merge(this IEnumerable<Period> source, Func<Period, Period, bool> mergeDecider)
        {
            Check.NotNull(source, "source");
            Check.NotNull(mergeDecider, "mergeDecider");

            Period activePeriod = null;
            foreach (var period in source)
            {
                if (activePeriod == null)
                {
                    activePeriod = period;
                }
                else if (mergeDecider(activePeriod, period))
                {
                    // The merged end is the later of both ends, so an earlier period that
                    // encloses the next one keeps its end.
                    activePeriod = Period.CreateOrThrow(activePeriod.From, DateTimeExtensions.Max(activePeriod.To, period.To));
                }
                else
                {
                    yield return activePeriod;
                    activePeriod = period;
                }
            }

            if (activePeriod != null)
            {
                yield return activePeriod;
            }
        }
    }
}
