/*
 * An overnight-stay booking keyed by Guid for one resource on one date, optionally linked to an
 * order or a Handauftrag. It carries a type id, remark, status and transfer flag, and its
 * timestamp is split into a UTC DateTime and a separate zone string.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IUebernachtungsbuchung
    {
        Guid Uuid { get; set; }

        LocalDate Datum { get; set; }

        RessourceId RessourceId { get; set; }

        AuftragId? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        int UebernachtungsartId { get; set; }

        string Bemerkung { get; set; }

        EStatus Status { get; set; }

        DateTime ZeitstempelUtc { get; set; }

        string ZeitstempelZone { get; set; }

        bool Uebertragen { get; set; }
    }
}
