/*
 * Checks the interval types the time data rests on. Creating a closed date-time interval rejects
 * empty or reversed ranges, and a booking across midnight splits into one time-of-day piece per
 * date. Time-of-day ranges may wrap past midnight, and merging sorted periods keeps the end of an
 * enclosing period. Each fact builds its own values and shares no state.
 */
using System.Linq;
using Fentetor.Utils.Extensions;
using Fentetor.Utils.Intervals;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using NodaTime;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The interval rules the time data rests on.</summary>
    public class IntervallTests
    {
        [Fact]
        public void LeererOderVerkehrterZeitraumIstKeiner()
        {
            var von = new LocalDateTime(2026, 12, 1, 8, 0);
            // Create returns an option: Some only for a positive length; CreateOrThrow turns the
            // zero-length case into ArgumentOutOfRangeException.
            Assert.True(ClosedLocalDateTimeInterval.Create(von, von.PlusHours(1)).IsSome());
            Assert.False(ClosedLocalDateTimeInterval.Create(von, von).IsSome());
            Assert.False(ClosedLocalDateTimeInterval.Create(von, von.PlusHours(-1)).IsSome());
            Assert.Throws<System.ArgumentOutOfRangeException>(() => ClosedLocalDateTimeInterval.CreateOrThrow(von, von));
        }

        [Fact]
        public void BuchungUeberMitternachtWirdJeTagGeteilt()
        {
            // Worked case: 1 Dec 22:00 to 3 Dec 06:30 touches three dates, so SplitDaily yields
            // three (date, time range) pairs in date order.
            var buchung = ClosedLocalDateTimeInterval.CreateOrThrow(new LocalDateTime(2026, 12, 1, 22, 0), new LocalDateTime(2026, 12, 3, 6, 30));
            var tage = buchung.SplitDaily().ToList();
            Assert.Equal(new[] { new LocalDate(2026, 12, 1), new LocalDate(2026, 12, 2), new LocalDate(2026, 12, 3) }, tage.Select(t => t.Item1));
            // A piece that runs to the end of its date ends at Midnight, so 22:00–00:00 is the
            // last two hours of 1 Dec, and a fully covered day is Midnight to Midnight.
            Assert.Equal((new LocalTime(22, 0), LocalTime.Midnight), (tage[0].Item2.Von, tage[0].Item2.Bis));
            Assert.Equal((LocalTime.Midnight, LocalTime.Midnight), (tage[1].Item2.Von, tage[1].Item2.Bis));
            Assert.Equal((LocalTime.Midnight, new LocalTime(6, 30)), (tage[2].Item2.Von, tage[2].Item2.Bis));
        }

        [Fact]
        public void NachtUndGanzerTagReichenUeberMitternacht()
        {
            // An end earlier than the start wraps past midnight: 22:00 to 06:00 is 2 hours before
            // midnight plus 6 after, 8 hours in all.
            var nacht = ClosedLocalTimeInterval.Create(new LocalTime(22, 0), new LocalTime(6, 0));
            var tag = ClosedLocalTimeInterval.Create(new LocalTime(10, 0), new LocalTime(12, 0));
            Assert.Equal(Duration.FromHours(8), nacht.Dauer());
            Assert.Equal(Duration.FromHours(24), ClosedLocalTimeInterval.AllDay.Dauer());
            // A range that encloses this one overlaps it.
            Assert.True(tag.Intersects(ClosedLocalTimeInterval.Create(new LocalTime(8, 0), new LocalTime(14, 0))));
            Assert.False(nacht.Intersects(tag));
            var datum = new LocalDate(2026, 12, 1);
            var ganzerTag = ClosedLocalDateTimeInterval.FromDateAndTimeInterval(datum, ClosedLocalTimeInterval.AllDay);
            Assert.Equal((datum.AtMidnight(), datum.PlusDays(1).AtMidnight()), (ganzerTag.Von, ganzerTag.Bis));

            // Merging keeps the end of a period that encloses the next one.
            var zeiten = new[] { Fentetor.Utils.Intervals.Period.CreateOrThrow(new System.DateTime(2026, 12, 1, 8, 0, 0), new System.DateTime(2026, 12, 1, 18, 0, 0)),
                Fentetor.Utils.Intervals.Period.CreateOrThrow(new System.DateTime(2026, 12, 1, 10, 0, 0), new System.DateTime(2026, 12, 1, 12, 0, 0)) };
            // Worked case: 10:00 lies before 18:00, so the two periods merge, and the result is
            // 8:00–18:00 rather than 8:00–12:00.
            Assert.Equal(new[] { zeiten[0] }, zeiten.MergeAscendingly((a, b) => b.From < a.To));
        }
    }
}
