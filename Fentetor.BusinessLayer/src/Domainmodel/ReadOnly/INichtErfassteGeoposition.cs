#region Build

using Fentetor.BusinessLayer.Domainmodel.Enums;

#endregion

namespace Fentetor.BusinessLayer.Domainmodel.ReadOnly
{
    /// <summary>
    /// Geopositionsdaten des Mitarbeiters, die nicht bestätigt werden konnten oder noch nicht auf den Webserver gelangt sind.
    /// </summary>
    public interface INichtErfassteGeoposition : IGeoposition
    {
        /// <summary>
        /// Status, der die Ursache der nicht bestätigten Geoposition erklärt.
        /// </summary>
        ENichtErfassteGeopositionStatus Status { get; }
    }
}
