/*
 * Holds a material group: id, name, an optional VaterId, status and the ids of the materials
 * assigned to it.
 */
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Materialgruppe : IMaterialgruppe
    {
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public int? VaterId { get; set; }

        public EStatus Status { get; set; }

        public IEnumerable<MaterialId> MaterialIds { get; set; }
    }
}
