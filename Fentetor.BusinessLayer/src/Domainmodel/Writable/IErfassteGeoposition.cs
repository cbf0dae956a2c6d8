/*
 * Makes the read-only geoposition mutable by redeclaring each member with new and a setter, so one
 * object can serve readers and writers.
 */
#region Build

using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.Units;
using NodaTime;
using Fentetor.Utils.Containers;

#endregion

namespace Fentetor.BusinessLayer.Domainmodel.Writable
{
    public interface IErfassteGeoposition : ReadOnly.IErfassteGeoposition, IGeoposition
    {
        /// <summary>
        /// Typed as the writable coordinate, so an implementer must also implement the read-only
        /// Koordinate explicitly.
        /// </summary>
        new IGeokoordinate Koordinate { get; set; }
        new Maybe<Instant> Zeitstempel { get; set; }
        new Maybe<TaggedDouble<Meter>> Genauigkeit { get; set; }
        new Maybe<string> Ermittlungsverfahren { get; set; }
    }
}
