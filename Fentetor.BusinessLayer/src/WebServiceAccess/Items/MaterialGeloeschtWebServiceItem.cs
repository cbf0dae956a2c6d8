namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem aus dem System gelöschten Material.
    /// </summary>
    public class MaterialGeloeschtWebServiceItem
    {
        /// <summary>
        /// ID des Materials.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Zeitpunkt, seit dem das Material gelöscht ist.
        /// </summary>
        [JsonProperty(PropertyName = "letzteAenderungUtc")]
        public string LetzteAenderungUtc { get; set; }
    }
}
