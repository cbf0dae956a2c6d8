/*
 * Holds one time booking attached to a form: date and start time as strings, duration and pause in
 * whole minutes, and the employee given both by a nullable id and by name, personnel number and
 * qualification as text.
 */
using NodaTime;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class FormularZeitbuchungWebServiceItem
    {
        [JsonProperty(PropertyName = "uuid")]
        public string? Uuid { get; set; }

        [JsonProperty(PropertyName = "formularId")]
        public string? FormularId { get; set; }

        [JsonProperty(PropertyName = "datum")]
        public string? Datum { get; set; }

        [JsonProperty(PropertyName = "vonUhrzeit")]
        public string? VonUhrzeit { get; set; }

        /// <summary>
        /// These are non-nullable ints, so a missing key leaves 0 rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "dauerMinuten")]
        public int DauerMinuten { get; set; }

        [JsonProperty(PropertyName = "pauseMinuten")]
        public int PauseMinuten { get; set; }

        [JsonProperty(PropertyName = "mitarbeiterVollerName")]
        public string? MitarbeiterVollerName { get; set; }

        /// <summary>
        /// Nullable, so a booking can name an employee by text alone without an id.
        /// </summary>
        [JsonProperty(PropertyName = "mitarbeiterId")]
        public int? MitarbeiterId { get; set; }

        [JsonProperty(PropertyName = "personalnummer")]
        public string? Personalnummer { get; set; }

        [JsonProperty(PropertyName = "qualifikation")]
        public string? Qualifikation { get; set; }

        [JsonProperty(PropertyName = "text1")]
        public string? Text1 { get; set; }

        [JsonProperty(PropertyName = "text2")]
        public string? Text2 { get; set; }
    }
}
