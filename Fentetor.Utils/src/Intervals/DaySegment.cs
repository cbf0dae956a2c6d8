/*
 * Pairs a date with a time-of-day period that must fall within one day, and turns the pair into an
 * absolute Period.
 */
using System;

namespace Fentetor.Utils.Intervals
{
    public sealed class DaySegment
    {
        public DaySegment(DateTime datum)
            : this(datum, TimeOfDayPeriod.WholeDay())
        {
        }

        public DaySegment(DateTime datum, TimeOfDayPeriod timePeriod)
        {
            Check.NotNull(timePeriod, "timePeriod");
            if (!timePeriod.IsSingleDay())
            {
                throw new ArgumentOutOfRangeException("timePeriod", "timePeriod must be a single day");
            }

            Datum = datum;
            TimePeriod = timePeriod;
        }

        public DateTime Datum { get; }
        public TimeOfDayPeriod TimePeriod { get; }

        public Period GetPeriod()
        {
            // Adds the period's From and To offsets to Datum, so any time part already in Datum
            // shifts both ends as well.
            return Period.CreateOrThrow(Datum + TimePeriod.From, Datum + TimePeriod.To);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Datum, TimePeriod);
        }
    }
}
