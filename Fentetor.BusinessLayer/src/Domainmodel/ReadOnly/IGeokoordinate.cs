#region Build

using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.Units;

#endregion

namespace Fentetor.BusinessLayer.Domainmodel.ReadOnly
{
    /// <summary>
    /// Geokoordinate beinhaltet folgende Parameter: latitude, longitude.
    /// </summary>
    public interface IGeokoordinate
    {
        /// <summary>
        /// Geokoordinate Breitengrad
        /// </summary>
        TaggedDouble<Grad> Latitude { get; }
        /// <summary>
        /// Geokoordinate Längengrad
        /// </summary>
        TaggedDouble<Grad> Longitude { get; }
    }
}
