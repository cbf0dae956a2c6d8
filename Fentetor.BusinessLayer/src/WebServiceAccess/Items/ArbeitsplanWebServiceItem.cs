namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Arbeitsplan eines Auftrags.
    /// </summary>
    public class ArbeitsplanWebServiceItem
    {
        /// <summary>
        /// ID des Arbeitsplans.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// ID des Auftrags, dem der Arbeitsplan zugeordnet ist.
        /// </summary>
        [JsonProperty(PropertyName = "auftragId")]
        public int AuftragId { get; set; }

        /// <summary>
        /// IDs der Leistungen, die aktuell auf dem Arbeitsplan stehen. Diese Liste kann leer sein.
        /// </summary>
        [JsonProperty(PropertyName = "leistungsIds")]
        public int[] LeistungsIds { get; set; }

        /// <summary>
        /// <c>true</c>, wenn in <see cref="LeistungsIds"/> nur Leistungen angegeben werden sollen, die der aktuell angemeldete Mitarbeiter
        /// durchführen darf; <c>false</c>, wenn die Liste alle verfügbaren Leistungen mit Ausnahme der für den Mitarbeiter nicht zugeordneten
        /// Fahrzeitleistungen enthält.
        /// </summary>
        [JsonProperty(PropertyName = "nurZugeordneteLeistungen")]
        public bool NurZugeordneteLeistungen { get; set; }
    }
}
