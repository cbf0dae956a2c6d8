/*
 * Range of times within a day, held as TimeSpan offsets from midnight between zero and one day
 * inclusive, that may wrap past midnight. All three factories pass through the constructor's range
 * checks, and the length is computed once into Duration.
 */
using System;

namespace Fentetor.Utils.Intervals
{
    public sealed class TimeOfDayPeriod : IInterval<TimeSpan>
    {
        public static readonly TimeSpan MaxTime = TimeSpan.FromDays(1);

        public static readonly TimeSpan MinTime = TimeSpan.Zero;

        private TimeOfDayPeriod(TimeSpan from, TimeSpan to)
        {
            if (IsInvalidTime(from))
            {
                throw new ArgumentOutOfRangeException("from", "Must be between TimeSpan.Zero and TimeSpan.FromDays(1) inclusive");
            }

            if (IsInvalidTime(to))
            {
                throw new ArgumentOutOfRangeException("to", "Must be between TimeSpan.Zero and TimeSpan.FromDays(1) inclusive");
            }

            From = from;
            // A zero end means midnight closing the range and is stored as 24:00, so 22:00-00:00
            // becomes 22:00-24:00 with a two-hour Duration.
            To = to == MinTime ? MaxTime : to;
            // Wrapping ranges, equal bounds included, add a day to the end. Example: 22:00-02:00
            // gives 26h - 22h = 4 hours, 08:00-08:00 gives 24 hours.
            Duration = To > From ? To - @From : To.Add(MaxTime) - From;
        }

        private static bool IsInvalidTime(TimeSpan time)
        {
            return MinTime > time || time > MaxTime;
        }

        public TimeSpan From { get; }

        public TimeSpan To { get; }

        public TimeSpan Duration { get; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}-{1}", @From, To);
        }

        public static TimeOfDayPeriod FromEndOrThrow(TimeSpan start, TimeSpan end)
        {
            return new TimeOfDayPeriod(start, end);
        }

        /// <summary>
        /// The end is start plus duration and must not pass 24:00: 18:00 plus 6 hours is accepted,
        /// 20:00 plus 6 hours gives 26:00 and throws.
        /// </summary>
        public static TimeOfDayPeriod FromDurationOrThrow(TimeSpan start, TimeSpan duration)
        {
            return new TimeOfDayPeriod(start, start + duration);
        }

        /// <summary>
        /// Zero to 24:00, a Duration of 24 hours.
        /// </summary>
        public static TimeOfDayPeriod WholeDay()
        {
            return new TimeOfDayPeriod(MinTime, MaxTime);
        }
    }
}
