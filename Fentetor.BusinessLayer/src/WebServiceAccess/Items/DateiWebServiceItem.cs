namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einer Datei.
    /// </summary>
    public class DateiWebServiceItem
    {
        /// <summary>
        /// Zeitpunkt beim Server, als die Datei geadded wird.
        /// </summary>
        [JsonProperty(PropertyName = "CreatedAt")]
        public long CreatedAt { get; set; }
        
        /// <summary>
        /// Datei.
        /// </summary>
        [JsonProperty(PropertyName = "dateiname")]
        public string? Dateiname { get; set; }

        /// <summary>
        /// Dateityp.
        /// </summary>
        [JsonProperty(PropertyName = "dateityp")]
        public string? Dateityp { get; set; }

        /// <summary>
        /// Titel der Datei.
        /// </summary>
        [JsonProperty(PropertyName = "titel")]
        public string? Titel { get; set; }

        /// <summary>
        ///  Dateiname zum Download der Datei.
        /// </summary>
        [JsonProperty(PropertyName = "daten")]
        public string? Daten { get; set; }
    }
}
