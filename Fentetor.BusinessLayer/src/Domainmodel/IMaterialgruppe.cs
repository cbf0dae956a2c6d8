/*
 * A material group with an optional parent id, a status and the typed ids of its materials.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMaterialgruppe
    {
        int Id { get; set; }

        string Bezeichnung { get; set; }

        int? VaterId { get; set; }

        EStatus Status { get; set; }

        IEnumerable<MaterialId> MaterialIds { get; set; }
    }
}
