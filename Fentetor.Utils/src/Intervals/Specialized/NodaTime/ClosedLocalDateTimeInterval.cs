/*
 * Date-and-time interval with NodaTime LocalDateTime bounds. CreateOrThrow, Create and
 * FromUnordered end in the private constructor, which throws for a pair IsValidInterval rejects;
 * they differ in throwing, returning None, or sorting the pair first. FromDateAndTimeInterval
 * instead returns what NormalizeToDay builds.
 */
using System;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using NodaTime;

namespace Fentetor.Utils.Intervals.Specialized.NodaTime
{
    public sealed class ClosedLocalDateTimeInterval : IClosedLocalDateTimeInterval
    {
        private ClosedLocalDateTimeInterval(LocalDateTime von, LocalDateTime bis)
        {
            if (!IntervalExtensions.IsValidInterval(von, bis))
            {
                // The message includes both rejected bounds.
                throw new ArgumentOutOfRangeException("bis", string.Format("Ungültiger Zeitraum: {0} - {1}", von, bis));
            }

            Von = von;
            Bis = bis;
        }

        public LocalDateTime Von { get; }
        
        public LocalDateTime Bis { get; }

        public static IClosedLocalDateTimeInterval CreateOrThrow(LocalDateTime von, LocalDateTime bis)
        {
            return new ClosedLocalDateTimeInterval(von, bis);
        }

        /// <summary>
        /// The result comes from NormalizeToDay, not from this class's constructor.
        /// </summary>
        public static IClosedLocalDateTimeInterval FromDateAndTimeInterval(LocalDate datum,
            IClosedLocalTimeInterval timeInterval)
        {
            // A time interval that runs past midnight, or all day, ends on the next day.
            return timeInterval.NormalizeToDay(datum);
        }

        /// <summary>
        /// Sort orders the pair, so argument order does not matter: 10:00 and 08:00 give 08:00 -
        /// 10:00.
        /// </summary>
        public static IClosedLocalDateTimeInterval FromUnordered(LocalDateTime first, LocalDateTime second)
        {
            var (von, bis) = (first, second).Sort();
            return new ClosedLocalDateTimeInterval(von, bis);
        }

        /// <summary>
        /// Validity is tested first, so the constructor's exception is not reached from here.
        /// </summary>
        public static Maybe<IClosedLocalDateTimeInterval> Create(LocalDateTime von, LocalDateTime bis)
        {
            return !IntervalExtensions.IsValidInterval(von, bis) ? Maybe.None() : Maybe.Some(CreateOrThrow(von, bis));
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
