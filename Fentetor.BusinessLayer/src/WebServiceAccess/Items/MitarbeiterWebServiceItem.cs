namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Mitarbeiter.
    /// </summary>
    public class MitarbeiterWebServiceItem
    {
        /// <summary>
        /// ID des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Personalnummer des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "personalnummer")]
        public string? Personalnummer { get; set; }

        /// <summary>
        /// Anrede des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "anrede")]
        public string? Anrede { get; set; }

        /// <summary>
        /// Vorname des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "vorname")]
        public string? Vorname { get; set; }

        /// <summary>
        /// Nachname des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "nachname")]
        public string? Nachname { get; set; }

        /// <summary>
        /// Qualifikation des Mitarbeiters.
        /// </summary>
        [JsonProperty(PropertyName = "qualifikation")]
        public string? Qualifikation { get; set; }

        /// <summary>
        /// Optional id of the employee in a second system; null when there is none.
        /// </summary>
        [JsonProperty(PropertyName = "app2Id")]
        public int? App2Id { get; set; }

        [JsonProperty(PropertyName = "kuerzel")]
        public string? Kuerzel { get; set; }

        /// <summary>
        /// Keeps the personnel number and qualification out of log output.
        /// </summary>
        public override string ToString()
            => $"Id={Id}, Nachname={Nachname}, Vorname={Vorname}, App2Id={App2Id}";
    }
}
