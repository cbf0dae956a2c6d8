/*
 * One year slice of a period, as YearSegments produces, with From and To checked for order on
 * construction; equal bounds are accepted.
 */
using System;

namespace Fentetor.Utils.Intervals
{
    public sealed class YearSegment
    {
        public YearSegment(DateTime from, DateTime to)
        {
            if (from > to)
            {
                throw new ArgumentException("from cannot be greater than to.");
            }

            From = from;
            To = to;
        }

        public DateTime From { get; }
        public DateTime To { get; }

        /// <summary>
        /// Taken from From, so a segment ending at the next year's start reports the earlier year.
        /// </summary>
        public uint Year => (uint) From.Year;

        public Period GetPeriod()
        {
            return Period.CreateOrThrow(From, To);
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", From, To);
        }
    }
}
