/*
 * Date-only interval with NodaTime LocalDate bounds, built through static factories that all pass
 * the private constructor's validity check. The single-date and Period factories set Bis to the
 * day after the last covered date.
 */
using System;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using Fentetor.Utils.Intervals;

namespace Fentetor.Utils.Intervals.Specialized.NodaTime
{
    public sealed class ClosedLocalDateInterval : IClosedLocalDateInterval
    {
        private ClosedLocalDateInterval(global::NodaTime.LocalDate von, global::NodaTime.LocalDate bis)
        {
            // IsValidInterval decides which bound pairs are allowed; a rejected pair throws,
            // naming bis.
            if (!IntervalExtensions.IsValidInterval(von, bis))
            {
                throw new ArgumentOutOfRangeException("bis");
            }

            Von = von;
            Bis = bis;
        }

        public global::NodaTime.LocalDate Von { get; }

        public global::NodaTime.LocalDate Bis { get; }

        /// <summary>
        /// Example: the 5th gives Von the 5th and Bis the 6th.
        /// </summary>
        public static IClosedLocalDateInterval FromDate(global::NodaTime.LocalDate date)
        {
            return new ClosedLocalDateInterval(date, date.PlusDays(1));
        }

        /// <summary>
        /// Both times of day are dropped: the 3rd 08:00 to the 5th 17:00 gives Von the 3rd and Bis
        /// the 6th.
        /// </summary>
        public static IClosedLocalDateInterval FromPeriod(Period period)
        {
            Check.NotNull(period, "period");
            return new ClosedLocalDateInterval(period.From.ToLocalDate(), period.To.ToLocalDate().PlusDays(1));
        }

        public static IClosedLocalDateInterval CreateOrThrow(global::NodaTime.LocalDate von, global::NodaTime.LocalDate bis)
        {
            return new ClosedLocalDateInterval(von, bis);
        }

        /// <summary>
        /// Same validity test as the constructor, but a rejected pair gives None instead of an
        /// exception.
        /// </summary>
        public static Maybe<IClosedLocalDateInterval> Create(global::NodaTime.LocalDate von, global::NodaTime.LocalDate bis)
        {
            return IntervalExtensions.IsValidInterval(von, bis)
                       ? new ClosedLocalDateInterval(von, bis)
                       : Maybe.None<IClosedLocalDateInterval>();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Von, Bis);
        }
    }
}
