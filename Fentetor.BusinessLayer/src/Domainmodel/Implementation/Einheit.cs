/*
 * Holds a unit's typed id, its short code and its status. There is no constructor, so all values
 * are set through the properties.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Writable;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Einheit : IEinheit
    {
        public EinheitId Id { get; set; }
        public string Kuerzel { get; set; }
        public EStatus Status { get; set; }
    }
}
