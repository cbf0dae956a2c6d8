/*
 * Holds one material master record: identity, number, texts, purchase and sale prices, status,
 * last change time in UTC and the ids of the material groups it belongs to.
 */
using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Material : IMaterial
    {
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a material may have no default unit.
        /// </summary>
        public int? StandardeinheitId { get; set; }

        public string Nummer { get; set; }

        public string Bezeichnung { get; set; }

        public string Langtext { get; set; }

        public decimal Einkaufspreis { get; set; }

        public decimal Verkaufspreis { get; set; }

        public EStatus Status { get; set; }

        public DateTime LetzteAenderungUtc { get; set; }

        public IEnumerable<MaterialgruppeId> MaterialgruppenIds { get; set; }
    }
}
