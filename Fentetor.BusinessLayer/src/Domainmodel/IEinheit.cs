/*
 * A unit with a strongly typed EinheitId, a short code and a status; it does not extend IEntity.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IEinheit
    {
        EinheitId Id { get; set; }
        string Kuerzel { get; set; }

        EStatus Status { get; set; }
    }
}
