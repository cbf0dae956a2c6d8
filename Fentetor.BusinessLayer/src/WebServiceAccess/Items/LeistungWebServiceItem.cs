namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einer Leistung.
    /// </summary>
    public class LeistungWebServiceItem
    {
        /// <summary>
        /// ID der Leistung.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Bezeichnung der Leistung.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnung")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// <c>true</c>, wenn der aktuelle Mitarbeiter die Leistung ausführen darf, sonst <c>false</c>.
        /// </summary>
        [JsonProperty(PropertyName = "istMitarbeiterZugeordnet")]
        public bool IstMitarbeiterZugeordnet { get; set; }

        /// <summary>
        /// <c>true</c>, wenn diese Leistung die automatische Standardpause enthält, sonst <c>false</c>.
        /// </summary>
        [JsonProperty(PropertyName = "istStandardpause")]
        public bool IstStandardpause { get; set; }

        /// <summary>
        /// <c>true</c>, wenn diese Leistung eine Unterschriftsabnahme ermöglichen darf
        /// </summary>
        [JsonProperty(PropertyName = "istUnterschriftsabnahme")]
        public bool IstUnterschriftsAbnahme { get; set; }

        /// <summary>
        /// <c>true</c>, wenn diese Leistung Fahrzeitrelevant ist.
        /// </summary>
        [JsonProperty(PropertyName = "istFahrzeitrelevant")]
        public bool IstFahrzeitRelevant { get; set; }

        /// <summary>
        /// ID des Leistungstyps.
        /// </summary>
        [JsonProperty(PropertyName = "leistungstypId")]
        public int LeistungstypId { get; set; }

        /// <summary>
        /// ID des Verpflegungsmehraufwands.
        /// </summary>
        [JsonProperty(PropertyName = "verpflegungsmehraufwandId")]
        public int VerpflegungsmehraufwandId { get; set; }
    }
}
