/*
 * A notification with type, text, priority and timestamps as NodaTime OffsetDateTime, which keeps
 * the UTC offset. Sender and recipient appear both as typed Id values and as loaded objects.
 * Gelesen, WiedervorlageAb and GueltigBis are nullable, while Erstellt and GueltigAb are required.
 */
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IBenachrichtigung : IEntity<int>
    {
        EBenachrichtigungstyp Benachrichtigungstyp { get; set; }

        string Text { get; set; }

        OffsetDateTime Erstellt { get; set; }

        OffsetDateTime? Gelesen { get; set; }

        OffsetDateTime? WiedervorlageAb { get; set; }

        Id<IBenachrichtigungsadresse> EmpfaengerId { get; set; }

        IBenachrichtigungsadresse Empfaenger { get; set; }

        Id<IBenachrichtigungsadresse> AbsenderId { get; set; }

        IBenachrichtigungsadresse Absender { get; set; }

        int Prioritaet { get; set; }

        OffsetDateTime GueltigAb { get; set; }

        OffsetDateTime? GueltigBis { get; set; }

        string Aktion { get; set; }
    }
}
