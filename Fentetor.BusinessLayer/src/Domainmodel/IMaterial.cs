/*
 * A material master record with number, texts, purchase and sale prices as decimal, a status, an
 * optional default unit id and the typed ids of its material groups. LetzteAenderungUtc is a
 * System.DateTime, unlike the NodaTime types used elsewhere, and its name marks it as UTC.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMaterial
    {
        int Id { get; set; }

        int? StandardeinheitId { get; set; }

        string Nummer { get; set; }

        string Bezeichnung { get; set; }

        string Langtext { get; set; }

        decimal Einkaufspreis { get; set; }

        decimal Verkaufspreis { get; set; }

        EStatus Status { get; set; }

        DateTime LetzteAenderungUtc { get; set; }

        IEnumerable<MaterialgruppeId> MaterialgruppenIds { get; set; }
    }
}
