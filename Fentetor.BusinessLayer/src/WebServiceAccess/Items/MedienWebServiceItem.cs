namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using NodaTime;

    /// <summary>
    /// The wrapper the service expects for a list of media under the "medien" key.
    /// </summary>
    internal class Medienliste
    {
        [JsonProperty(PropertyName = "medien")]
        public IReadOnlyCollection<MedienWebServiceItem>? Med;
    }

    /// <summary>
    /// Informationen zu einem Medium (PNG).
    /// </summary>
    public class MedienWebServiceItem
    {
        /// <summary>
        /// Backing field shared by InstantCreatedAt and the string form CreatedAt, so setting
        /// either one updates both.
        /// </summary>
        private Instant? _instantCreatedAt;

        /// <summary>
        /// ID des Mediums.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        /// <summary>
        /// Dateipfad des Mediums.
        /// </summary>
        [JsonIgnore]
        public string? Dateipfad { get; set; }

        /// <summary>
        /// Dateiname des Mediums.
        /// </summary>
        [JsonProperty(PropertyName = "filename")]
        public string? Dateiname { get; set; }

        /// <summary>
        /// MIME-Type des Mediums.
        /// </summary>
        [JsonProperty(PropertyName = "fileType")]
        public string? Mimetype { get; set; }

        /// <summary>
        /// Id des zugeordneten Auftragsordners.
        /// </summary>
        [JsonProperty(PropertyName = "orderId")]
        public int OrdnerId { get; set; }

        /// <summary>
        /// Name des Auftragsordners
        /// </summary>
        [JsonProperty(PropertyName = "orderName")]
        public string? OrdnerBezeichnung { get; set; }

        /// <summary>
        /// ID des zugeordneten Auftrages.
        /// </summary>
        [JsonProperty(PropertyName = "positionId")]
        public int? AuftragsId { get; set; }

        /// <summary>
        /// Name des Auftrages.
        /// </summary>
        [JsonProperty(PropertyName = "positionName")]
        public string AuftragsBezeichnung { get; set; }

        /// <summary>
        /// ID des Handauftrages.
        /// </summary>
        [JsonProperty(PropertyName = "handOrderId")]
        public string? HandauftragsId { get; set; }

        /// <summary>
        /// Name des Handauftrages.
        /// </summary>
        [JsonProperty(PropertyName = "handOrderName")]
        public string? HandauftragsBezeichnung { get; set; }

        /// <summary>
        /// ID des Formulars.
        /// </summary>
        [JsonProperty(PropertyName = "formularId")]
        public string? FormularId { get; set; }

        /// <summary>
        /// ID der Leistung.
        /// </summary>
        [JsonProperty(PropertyName = "activityId")]
        public int LeistungsId { get; set; }

        /// <summary>
        /// Name der Leistung.
        /// </summary>
        [JsonProperty(PropertyName = "activityName")]
        public string? LeistungsBezeichnung { get; set; }

        /// <summary>
        /// ID des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "mitarbeiterId")]
        public int MitarbeiterId { get; set; }

        /// <summary>
        /// Bemerkung des Mediums.
        /// </summary>
        [JsonProperty(PropertyName = "remark")]
        public string? Bemerkung { get; set; }

        /// <summary>
        /// Zeitstempel des Erstellzeitunkts im Telefon.
        /// </summary>
        [JsonIgnore]
        public Instant? InstantCreatedAt
        {
            // Null when the creation time is unknown.
            get => this._instantCreatedAt;

            set => this._instantCreatedAt = value;
        }

        /// <summary>
        /// Zeitstempel des Erstellzeitunkts im Telefon, wird in den Umwandler gegeben.
        /// </summary>
        [JsonProperty(PropertyName = "_createdAt")]
        public string? CreatedAt
        {
            // Serialized as a decimal string of Unix milliseconds, for example "1700000000000",
            // and not as a JSON number.
            get
            {
                if (!_instantCreatedAt.HasValue)
                {
                    return null;
                }

                return _instantCreatedAt.Value.ToUnixTimeMilliseconds().ToString();
            }
            // long.Parse uses the current culture and throws on text that is not numeric; a null
            // value clears the time.
            set => _instantCreatedAt = value == null ? null : Instant.FromUnixTimeMilliseconds(long.Parse(value));
        }

        /// <summary>
        /// Daten des Mediums.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public string? Daten { get; set; }
    }
}
