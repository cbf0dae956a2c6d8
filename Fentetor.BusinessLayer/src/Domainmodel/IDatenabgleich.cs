/*
 * Records one data sync of a given Abgleichtyp at a NodaTime Instant.
 */
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IDatenabgleich : IEntity<int>
    {
        Abgleichtyp Abgleichtyp { get; set; }

        Instant Zeitstempel { get; set; }
    }
}
