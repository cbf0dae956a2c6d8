using System.Linq;
using Fentetor.Utils.Extensions;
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
            // Start equal to end counts as empty, so a valid interval needs at least one tick of
            // length.
            var von = new LocalDateTime(2026, 12, 1, 8, 0);
            Assert.True(ClosedLocalDateTimeInterval.Create(von, von.PlusHours(1)).IsSome());
            // Create gives none for an empty or reversed span instead of throwing; only
            // CreateOrThrow throws.
            Assert.False(ClosedLocalDateTimeInterval.Create(von, von).IsSome());
            Assert.False(ClosedLocalDateTimeInterval.Create(von, von.PlusHours(-1)).IsSome());
            Assert.Throws<System.ArgumentOutOfRangeException>(() => ClosedLocalDateTimeInterval.CreateOrThrow(von, von));
        }

        [Fact]
        public void BuchungUeberMitternachtWirdJeTagGeteilt()
        {
            var buchung = ClosedLocalDateTimeInterval.CreateOrThrow(new LocalDateTime(2026, 12, 1, 22, 0), new LocalDateTime(2026, 12, 3, 6, 30));
            var tage = buchung.SplitDaily().ToList();
            // 22:00 to 06:30 two days later is 2 h + 24 h + 6.5 h = 32.5 h, but it touches three
            // dates and so gives three parts.
            Assert.Equal(new[] { new LocalDate(2026, 12, 1), new LocalDate(2026, 12, 2), new LocalDate(2026, 12, 3) }, tage.Select(t => t.Item1));
            Assert.Equal((new LocalTime(22, 0), LocalTime.Midnight), (tage[0].Item2.Von, tage[0].Item2.Bis));
            // A whole inner day runs from midnight to midnight.
            Assert.Equal((LocalTime.Midnight, LocalTime.Midnight), (tage[1].Item2.Von, tage[1].Item2.Bis));
            Assert.Equal((LocalTime.Midnight, new LocalTime(6, 30)), (tage[2].Item2.Von, tage[2].Item2.Bis));
        }
    }
}
