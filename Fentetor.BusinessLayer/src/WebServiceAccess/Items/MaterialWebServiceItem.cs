namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Material.
    /// </summary>
    public class MaterialWebServiceItem
    {
        /// <summary>
        /// ID des Material.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// ID der Standardeinheit.
        /// </summary>
        [JsonProperty(PropertyName = "standardeinheitId")]
        public int? StandardeinheitId { get; set; }

        /// <summary>
        /// Nummer des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "nummer")]
        public string? Nummer { get; set; }

        /// <summary>
        /// Bezeichnung des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnung")]
        public string? Bezeichnung { get; set; }

        /// <summary>
        /// Langtext des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "langtext")]
        public string? Langtext { get; set; }

        /// <summary>
        /// Einkaufspreis des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "einkaufspreis")]
        public decimal Einkaufspreis { get; set; }

        /// <summary>
        /// Verkaufspreis des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "verkaufspreis")]
        public decimal Verkaufspreis { get; set; }

        /// <summary>
        /// ID des Statuswerts des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "statusId")]
        public int StatusId { get; set; }

        /// <summary>
        /// The time of the last change, kept as the string the service sends; it is not parsed
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "letzteAenderungUtc")]
        public string? LetzteAenderungUtc { get; set; }

        /// <summary>
        /// An empty or null list means the material belongs to no group.
        /// </summary>
        [JsonProperty(PropertyName = "materialgruppenIds")]
        public List<int>? MaterialgruppenIds { get; set; }
    }
}
