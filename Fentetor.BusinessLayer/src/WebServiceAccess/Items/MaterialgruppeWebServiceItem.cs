namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einer Materialgruppe.
    /// </summary>
    public class MaterialgruppeWebServiceItem
    {
        /// <summary>
        /// ID der Materialgruppe.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// ID der übergeordneten Materialgruppe bzw. <c>null</c> für Haupt-Gruppen
        /// </summary>
        [JsonProperty(PropertyName = "vaterId")]
        public int? VaterId { get; set; }

        /// <summary>
        /// Bezeichnung der Materialgruppe.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnung")]
        public string? Bezeichnung { get; set; }

        /// <summary>
        /// ID des Statuswerts der Materialgruppe
        /// </summary>
        [JsonProperty(PropertyName = "statusId")]
        public int StatusId { get; set; }
    }
}
