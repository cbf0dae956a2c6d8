#region Build

using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.Units;
using NodaTime;
using Fentetor.Utils.Containers;

#endregion

namespace Fentetor.BusinessLayer.Domainmodel.ReadOnly
{
    /// <summary>
    /// Bestätigte Geoposition eines Mitarbeiters.
    /// </summary>
    public interface IErfassteGeoposition : IGeoposition
    {
        /// <summary>
        /// Geokoordinate inkl. der Parameter latitude, longitude.
        /// </summary>
        IGeokoordinate Koordinate { get; }
        /// <summary>
        /// Zeitstempel der letzten Aktualisierung der Geokoordinaten (inkl. Verarbeitungszeit im Webservice, Übertragungszeit aus Mobilgerät etc.).
        /// </summary>
        Maybe<Instant> Zeitstempel { get; }
        /// <summary>
        /// Parameter accuracy.
        /// </summary>
        Maybe<TaggedDouble<Meter>> Genauigkeit { get; }
        /// <summary>
        /// Parameter provider.
        /// </summary>
        Maybe<string> Ermittlungsverfahren { get; }
    }
}
