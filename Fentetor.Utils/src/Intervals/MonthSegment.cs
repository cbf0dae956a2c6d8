/*
 * Holds a From/To DateTime pair in which From may equal To but must not come after it. Year and
 * month are taken from the start, and the pair converts to a Period.
 */
using System;

namespace Fentetor.Utils.Intervals
{
    public sealed class MonthSegment
    {
        public MonthSegment(DateTime from, DateTime to)
        {
            // Equal dates are allowed here, which matches the check Period makes.
            if (from > to)
            {
                throw new ArgumentException("from cannot be greater than to.");
            }

            From = from;
            To = to;
        }

        public DateTime From { get; }
        public DateTime To { get; }

        public UInt32 Year => (UInt32)From.Year;
        public UInt32 Month => (UInt32)From.Month;

        public Period GetPeriod()
        {
            // The constructor already ensured From <= To, which is the same rule Period enforces,
            // so this call does not throw.
            return Period.CreateOrThrow(From, To);
        }

        public override String ToString()
        {
            return String.Format("{0} - {1}", From, To);
        }
    }
}
