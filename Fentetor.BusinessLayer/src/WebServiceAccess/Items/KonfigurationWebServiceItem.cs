namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einer System- oder Mitarbeiter-Konfiguration.
    /// </summary>
    public class KonfigurationWebServiceItem
    {
        /// <summary>
        /// Zeitstempel der letzten Änderung/Erstellung.
        /// </summary>
        [JsonProperty(PropertyName = "zeitstempel")]
        public long Zeitstempel { get; set; }

        /// <summary>
        /// ID des Eintrags.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Wert des Eintrags.
        /// </summary>
        [JsonProperty(PropertyName = "wert")]
        public string? Wert { get; set; }

        /// <summary>
        /// Typ des Eintrags.
        /// </summary>
        [JsonProperty(PropertyName = "typ")]
        public string? Typ { get; set; }

        /// <summary>
        /// Schlüssel (Identifikation) des Eintrags.
        /// </summary>
        [JsonProperty(PropertyName = "keyId")]
        public string? KeyId { get; set; }

        /// <summary>
        /// ID des Mitarbeiters, für den der Eintrag gilt. Wenn 0, dann handelt es sich um eine allgemeine,
        /// für alle Mitarbeiter gleichermaßen gültige Option.
        /// </summary>
        [JsonProperty(PropertyName = "mitarbeiterId")]
        public int MitarbeiterId { get; set; }
    }
}
