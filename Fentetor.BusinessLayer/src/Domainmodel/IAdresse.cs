/*
 * A postal address whose coordinates are wrapped in Maybe, so an address without a position is
 * represented without null.
 */
using Fentetor.BusinessLayer.Domainmodel.Writable;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IAdresse
    {
        string Strasse { get; set; }

        string Hausnummer { get; set; }

        string Postleitzahl { get; set; }

        string Ort { get; set; }

        string Land { get; set; }

        string Laendercode { get; set; }

        Maybe<IGeokoordinate> Geokoordinate { get; set; }

        /// <summary>
        /// Reports whether the address is unusable; the rule is up to the implementing class.
        /// </summary>
        bool IstUngueltig();
    }
}
