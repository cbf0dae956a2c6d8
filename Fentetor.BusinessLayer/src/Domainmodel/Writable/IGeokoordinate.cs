/*
 * Hides the read-only Latitude and Longitude with settable versions of the same type, so one
 * property can implement both.
 */
#region Build

using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.Units;

#endregion

namespace Fentetor.BusinessLayer.Domainmodel.Writable
{
    public interface IGeokoordinate : ReadOnly.IGeokoordinate
    {
        new TaggedDouble<Grad> Latitude { get; set; }
        new TaggedDouble<Grad> Longitude { get; set; }
    }
}
