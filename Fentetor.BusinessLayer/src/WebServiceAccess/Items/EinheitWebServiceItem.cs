namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Einheit.
    /// </summary>
    public class EinheitWebServiceItem
    {
        /// <summary>
        /// ID des Einheit.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Kuerzel der Einheit.
        /// </summary>
        [JsonProperty(PropertyName = "kuerzel")]
        public string? Kuerzel { get; set; }

        /// <summary>
        /// Status der Einheit.
        /// </summary>
        [JsonProperty(PropertyName = "statusId")]
        public int StatusId { get; set; }
    }
}
