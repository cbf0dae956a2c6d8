/*
 * An appointment with a local start and end, texts, creator names, an optional order and
 * responsible resource, and the resources it covers. Its recurrence is spread over nullable
 * fields: interval id, frequency, end date or count, weekday flags, day of month, day of week and
 * UnterDerWoche. Any part that does not apply can therefore be left empty.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using NodaTime;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ITermin
    {
        TerminId Id { get; set; }

        Maybe<AuftragId> AuftragsId { get; set; }

        LocalDateTime Von { get; set; }

        LocalDateTime Bis { get; set; }

        string Betreff { get; set; }

        string Beschreibung { get; set; }

        string Ort { get; set; }

        string ErstellerNachname { get; set; }

        string ErstellerVorname { get; set; }

        Maybe<RessourceId> VerantwortlicherId { get; set; }

        IEnumerable<string> AuftragPfad { get; set; }

        IReadOnlyCollection<int> Tombstones { get; set; }

        int? WiederholungsintervallId { get; set; }

        int? Wiederholungsfrequenz { get; set; }

        Maybe<LocalDate> EndeDatum { get; set; }

        int? Wiederholungsanzahl { get; set; }

        bool? WochentagMontag { get; set; }

        bool? WochentagDienstag { get; set; }

        bool? WochentagMittwoch { get; set; }

        bool? WochentagDonnerstag { get; set; }

        bool? WochentagFreitag { get; set; }

        bool? WochentagSamstag { get; set; }

        bool? WochentagSonntag { get; set; }

        int? TagDesMonats { get; set; }

        int? TagDerWoche { get; set; }

        bool? UnterDerWoche { get; set; }

        bool GanzerTag { get; set; }

        TerminartId TerminartId { get; set; }

        IReadOnlyCollection<RessourceId> Ressources { get; set; }

        LocalDateTime LastUpdate { get; set; }

        /// <summary>
        /// Abgleichszeitpunkt is an Instant, while LastUpdate is a LocalDateTime without a zone, so
        /// the two cannot be compared directly.
        /// </summary>
        Instant Abgleichszeitpunkt { get; set; }
    }
}
