/*
 * JSON shape of an Uebernachtungsart entry: numeric id, Bezeichnung, the AenderungszeitpunktUtc
 * timestamp kept as unparsed text, and a status id.
 */
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class UebernachtungsartWebServiceItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("bezeichnung")]
        public string Bezeichnung { get; set; }

        [JsonProperty("aenderungszeitpunktUtc")]
        public string AenderungszeitpunktUtc { get; set; }

        [JsonProperty("statusId")]
        public int StatusId { get; set; }
    }
}
