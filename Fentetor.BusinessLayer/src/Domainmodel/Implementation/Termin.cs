/*
 * Holds an appointment with local start and end, texts, creator names, an optional order and
 * responsible resource, the assigned resources and recurrence settings. Optional references use
 * Maybe and the recurrence fields are nullable, so an unset value stays distinct from false or 0.
 */
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Termin : ITermin
    {
        public TerminId Id { get; set; }

        public Maybe<AuftragId> AuftragsId { get; set;}

        /// <summary>
        /// Von and Bis carry no time zone; only Abgleichszeitpunkt is an instant.
        /// </summary>
        public LocalDateTime Von { get; set; }

        public LocalDateTime Bis { get; set; }

        public string Betreff { get; set; }

        public string Beschreibung { get; set; }

        public string Ort { get; set; }

        public string ErstellerNachname { get; set; }

        public string ErstellerVorname { get; set; }

        public Maybe<RessourceId> VerantwortlicherId { get; set; }

        public IEnumerable<string> AuftragPfad { get; set; }

        public IReadOnlyCollection<int> Tombstones { get; set; }

        public int? WiederholungsintervallId { get; set; }

        public int? Wiederholungsfrequenz { get; set; }

        public Maybe<LocalDate> EndeDatum { get; set; }

        public int? Wiederholungsanzahl { get; set; }

        /// <summary>
        /// One nullable flag per weekday, from Montag to Sonntag.
        /// </summary>
        public bool? WochentagMontag { get; set; }

        public bool? WochentagDienstag { get; set; }

        public bool? WochentagMittwoch { get; set; }

        public bool? WochentagDonnerstag { get; set; }

        public bool? WochentagFreitag { get; set; }

        public bool? WochentagSamstag { get; set; }

        public bool? WochentagSonntag { get; set; }

        public int? TagDesMonats { get; set; }

        public int? TagDerWoche { get; set; }

        public bool? UnterDerWoche { get; set; }

        /// <summary>
        /// Unlike the recurrence flags, GanzerTag is not nullable and defaults to false.
        /// </summary>
        public bool GanzerTag { get; set; }

        public TerminartId TerminartId { get; set; }

        public IReadOnlyCollection<RessourceId> Ressources { get; set; }

        public LocalDateTime LastUpdate { get; set; }

        public Instant Abgleichszeitpunkt { get; set; }
    }
}
