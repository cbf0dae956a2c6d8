/*
 * A work plan bound to an order by int id that exposes the ids of its services, with a
 * NurZugeordneteLeistungen flag.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IArbeitsplan : IEntity<int>
    {
        int AuftragsId { get; set; }

        bool NurZugeordneteLeistungen { get; set; }

        IEnumerable<int> GetLeistungsIds();
    }
}
