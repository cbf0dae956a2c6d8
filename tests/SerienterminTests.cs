/*
 * Builds series appointments with Serie and expands them in two steps: SerialAppointmentGenerator
 * turns an item into a recurrence pattern, and SerialAppointmentHelper.AllSeries lists its dates.
 * The tests compare the dates only.
 */
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.SerieAppointment;
using Fentetor.Utils.Containers;
using NodaTime;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>Series appointments as TerminService expands them.</summary>
    public class SerienterminTests
    {
        /// <summary>
        /// mo and mi go to their own slots, and alleTage fills the five other weekday flags, which
        /// are false by default. Each appointment lasts two hours from start.
        /// </summary>
        private static AppointmentItem Serie(LocalDateTime start, int typId, int? intervall, System.DateTime? ende, int? anzahl,
            bool? mo, bool? mi, int? instanz = null, bool? alleTage = false) =>
            AppointmentItem.CreateAppointmentItem(new TerminId(1), start, start.PlusHours(2), "Wartung", "", "", null,
                typId, intervall, ende, anzahl, mo, alleTage, mi, alleTage, alleTage, alleTage, alleTage, null, instanz, null,
                false, Maybe.None<LocalDate>(), new RessourceId[0]);

        private static LocalDate[] Termine(AppointmentItem item)
        {
            // The pattern is built first and then expanded; the times of day are dropped.
            var muster = new SerialAppointmentGenerator(item).RecurrenceCreator().BuildRecurrence();
            return new SerialAppointmentHelper(item).AllSeries(muster).Select(t => t.Date).ToArray();
        }

        [Fact]
        public void WoechentlichAnZweiTagenBisEnddatum()
        {
            var item = Serie(new LocalDateTime(2026, 12, 1, 9, 0), 2, 1, new System.DateTime(2026, 12, 16), null, true, true);
            // The 1st, a Tuesday, is not a flagged day and is skipped; dates run from the 2nd up
            // to and including the end date, the 16th.
            Assert.Equal(new[] { 2, 7, 9, 14, 16 }, Termine(item).Select(d => d.Day));
        }

        [Fact]
        public void MonatlichZweiterDienstagMitAnzahl()
        {
            var item = Serie(new LocalDateTime(2026, 12, 8, 9, 0), 4, 1, null, 3, null, null, instanz: 2);
            // With instanz 2 and a start on Tuesday the 8th, each date is the second Tuesday of
            // its month, and anzahl 3 stops the series after three dates.
            Assert.Equal(new[] { new LocalDate(2026, 12, 8), new LocalDate(2027, 1, 12), new LocalDate(2027, 2, 9) }, Termine(item));
        }

        [Fact]
        public void JaehrlichOhneTagDesMonatsAmTagDesStarts()
        {
            var item = Serie(new LocalDateTime(2026, 3, 17, 9, 0), 5, 1, null, 3, null, null);
            // No day of the month is given, so each year repeats the start's 17 March; anzahl 3
            // gives three dates.
            Assert.Equal(new[] { new LocalDate(2026, 3, 17), new LocalDate(2027, 3, 17), new LocalDate(2028, 3, 17) }, Termine(item));
        }

        [Fact]
        public void UngueltigeSerieErgibtKeineTermine()
        {
            var ohneWochentag = Serie(new LocalDateTime(2026, 12, 1, 9, 0), 2, 1, new System.DateTime(2026, 12, 16), null, false, false);
            var muster = new SerialAppointmentGenerator(ohneWochentag).RecurrenceCreator().BuildRecurrence();
            // With no weekday flagged, the pattern is invalid and expands to no dates.
            Assert.False(new SerialAppointmentHelper(ohneWochentag).IsPatternValid(muster));
            Assert.Empty(Termine(ohneWochentag));

            var ohneIntervall = Serie(new LocalDateTime(2026, 12, 1, 9, 0), 2, null, null, 3, true, true);
            // Without intervall, the generator throws already in RecurrenceCreator, before any
            // pattern is built.
            Assert.Throws<System.ArgumentException>(() => new SerialAppointmentGenerator(ohneIntervall).RecurrenceCreator());
        }
    }
}
