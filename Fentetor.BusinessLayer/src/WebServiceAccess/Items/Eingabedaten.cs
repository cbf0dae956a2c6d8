/*
 * Bundles forms and material bookings with a long Abrufzeitpunkt under fixed JSON keys; the
 * members are public fields, which Newtonsoft.Json handles like properties.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    internal class Eingabedaten
    {
        [JsonProperty(PropertyName = "abrufzeitpunkt")]
        public long Abrufzeitpunkt;

        [JsonProperty(PropertyName = "formulare")]
        public IReadOnlyCollection<FormularWebServiceItem>? Formulare;

        [JsonProperty(PropertyName = "materialbuchungen")]
        public IReadOnlyCollection<MaterialbuchungWebServiceItem>? Materialbuchungen;
    }
}
