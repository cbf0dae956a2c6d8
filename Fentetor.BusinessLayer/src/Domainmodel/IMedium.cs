/*
 * A captured file stored by path and MIME type, with a zoned timestamp, optional order,
 * Handauftrag and form links, an author, a service id, a remark and a transfer flag.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMedium : IEntity<int>
    {
        string Dateipfad { get; set; }

        string Mimetype { get; set; }

        string Typ { get; set; }

        ZonedDateTime Zeitstempel { get; set; }

        int? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        RessourceId ErfasserId { get; set; }

        Guid? FormularId { get; set; }

        int LeistungsId { get; set; }

        string Bemerkung { get; set; }

        bool IstUebertragen { get; set; }
    }
}
