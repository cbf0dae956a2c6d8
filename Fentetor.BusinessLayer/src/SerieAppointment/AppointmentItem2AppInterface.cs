using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using NodaTime;
using System.Collections.Generic;
using NodaTime.Extensions;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Intervals.Specialized.NodaTime;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Maps between the stored appointment record (Termin) and the AppointmentItem the recurrence
    /// code works on, in both directions.
    /// </summary>
    public class AppointmentItem2AppInterface
    {
        /// <summary>
        /// The series end date comes from the interval's upper bound when an interval is given;
        /// without one it stays None.
        /// </summary>
        public AppointmentItem Convert(ITermin termin, Maybe<IClosedLocalDateInterval> interval)
        {
            var endDate = interval.IsSome()
                ? interval.UnsafeGet().Bis.ToMaybe()
                : Maybe.None<LocalDate>();

            // EndeDatum is passed on as a nullable DateTime with unspecified kind, so null here
            // means the record has no end date.
            return AppointmentItem.CreateAppointmentItem(
                termin.Id, termin.Von, termin.Bis, termin.Betreff,
                termin.Beschreibung, termin.Ort, termin.Tombstones,
                termin.WiederholungsintervallId, termin.Wiederholungsfrequenz,
                termin.EndeDatum.IsSome() 
                    ? termin.EndeDatum.UnsafeGet().ToDateTimeUnspecified()
                    : null,
                termin.Wiederholungsanzahl, termin.WochentagMontag,
                termin.WochentagDienstag, termin.WochentagMittwoch,
                termin.WochentagDonnerstag, termin.WochentagFreitag,
                termin.WochentagSamstag, termin.WochentagSonntag,
                termin.TagDesMonats, termin.TagDerWoche, termin.UnterDerWoche,
                termin.GanzerTag , endDate, termin.Ressources);
        }

        /// <summary>
        /// Fields not held by AppointmentItem, such as creator, order, type and sync times, must be
        /// supplied by the caller; von and bis replace the item's own times.
        /// </summary>
        public Termin ConvertBack(AppointmentItem termin, LocalDateTime von, LocalDateTime bis,
            Maybe<AuftragId> auftragId, string erstellarNachname, string erstellarVorname, 
            Maybe<RessourceId> verantwortlicherId, TerminartId terminartId, 
            LocalDateTime lastUpdate, Instant abgleichszeitpunkt, IEnumerable<string> auftragPfad)
        {
            return new Termin
            {
                Id = termin.TerminId,
                AuftragsId = auftragId,
                Von = von,
                Bis = bis,
                Betreff = termin.Subject,
                Beschreibung = termin.Description,
                Ort = termin.Location,
                ErstellerNachname = erstellarNachname,
                ErstellerVorname = erstellarVorname,
                VerantwortlicherId = verantwortlicherId,
                AuftragPfad = auftragPfad,
                Tombstones = termin.TombStones,
                WiederholungsintervallId = termin.RecurrenceTypeId,
                Wiederholungsfrequenz = termin.Interval,
                EndeDatum = termin.EndDate,
                Wiederholungsanzahl = termin.Occurrence,
                WochentagMontag = termin.Monday,
                WochentagDienstag = termin.Tuesday,
                WochentagMittwoch = termin.Wednesday,
                WochentagDonnerstag = termin.Thursday,
                WochentagFreitag = termin.Friday,
                WochentagSamstag = termin.Saturday,
                WochentagSonntag = termin.Sunday,
                TagDesMonats = termin.DayOfMonth,
                TagDerWoche = termin.Instance,
                UnterDerWoche = termin.IsWeekDays,
                GanzerTag = termin.IsAllDay,
                TerminartId = terminartId,
                Ressources = termin.RessourceIds,
                LastUpdate = lastUpdate,
                Abgleichszeitpunkt = abgleichszeitpunkt
            };
        }
    }
}
