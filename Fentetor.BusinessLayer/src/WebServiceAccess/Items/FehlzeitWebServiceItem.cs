namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Fehlzeit.
    /// </summary>
    public class FehlzeitWebServiceItem
    {
        /// <summary>
        /// ID des Fehlzeit.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Bezeichnung der Fehlzeit.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnung")]
        public string? Bezeichnung { get; set; }

        /// <summary>
        /// Farbe der Fehlzeit.
        /// </summary>
        [JsonProperty(PropertyName = "farbe")]
        public string? Farbe { get; set; }
    }
}
