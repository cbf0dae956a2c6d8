/*
 * A material booking keyed by Guid with its author, optionally tied to a form, an order or a
 * Handauftrag. Material and unit are each held both as an optional id and as text. Prices and
 * discount are optional decimals, while the quantity is required.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMaterialbuchung : IEntity<Guid>
    {
        Guid? FormularId { get; set; }

        int? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        RessourceId ErfasserId { get; set; }

        int? MaterialId { get; set; }

        string Materialbezeichnung { get; set; }

        string Artikelnummer { get; set; }

        int? EinheitId { get; set; }

        string Einheit { get; set; }

        decimal Menge { get; set; }

        decimal? Einkaufspreis { get; set; }

        decimal? Verkaufspreis { get; set; }

        decimal? RabattInProzent { get; set; }

        Instant LetzteAenderung { get; set; }
    }
}
