using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    /// <summary>
    /// Die Klasse <see cref="TermineGeloeschtWebServiceItem"/> enthält die Datenstruktur einer Löschung für die REST API.
    /// </summary>
    public class TermineGeloeschtWebServiceItem
    {
        /// <summary>
        /// Der eindeutige Bezeichner des Termins bzw. der Wiederholung.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Letztes Änderungsdatum
        /// </summary>
        [JsonProperty("lastUpdateUtc")]
        public string LastUpdateUtc { get; set; }
    }
}
