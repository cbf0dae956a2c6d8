/*
 * Wraps the JSON array under the key handauftraege in the public field Handauftr, which
 * Newtonsoft.Json fills on deserialization.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// Sammlung mit Handaufträgen.
    /// </summary>
    internal class Handauftragsliste
    {
        [JsonProperty(PropertyName = "handauftraege")]
        public IReadOnlyCollection<HandauftraegeWebServiceItem> Handauftr;
    }
}
