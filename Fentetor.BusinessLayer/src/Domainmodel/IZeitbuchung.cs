/*
 * A time booking keyed by an int Id plus a Guid Uuid, starting at a zoned time with an optional
 * end. It is made for an employee, recorded by an author, and tied to a service and optionally to
 * an order or Handauftrag. It carries display names, start and end positions, links to a team
 * booking and a booking group, several flags and a status.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IZeitbuchung : IEntity<int>
    {
        Guid Uuid { get; set; }

        ZonedDateTime Von { get; set; }

        ZonedDateTime? Bis { get; set; }

        AuftragId? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        LeistungId LeistungsId { get; set; }

        RessourceId ErfasserId { get; set; }

        RessourceId MitarbeiterId { get; set; }

        string Ordnerpfad { get; set; }

        string Auftragsbezeichnung { get; set; }

        string Handauftragsbezeichnung { get; set; }

        string Leistungsbezeichnung { get; set; }

        string Bemerkung { get; set; }

        Guid? TeambuchungId { get; set; }

        Guid? ZeitbuchungsgruppeId { get; set; }

        IGeoposition PosVon { get; set; }

        IGeoposition PosBis { get; set; }

        bool IstFeierabend { get; set; }

        bool IstUebertragen { get; set; }

        EZeitbuchungStatus Status { get; set; }

        bool AusserHaus { get; set; }

        int? GefahreneKilometer { get; set; }

        /// <summary>
        /// Checks a zoned time against the booking at minute granularity; the comparison is up to
        /// the implementation.
        /// </summary>
        bool IstSelbeMinute(ZonedDateTime zeit);
    }
}
