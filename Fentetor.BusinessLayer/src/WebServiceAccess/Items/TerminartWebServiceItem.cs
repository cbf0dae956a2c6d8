/*
 * JSON shape of a Terminart entry: numeric id, Bezeichnung text, the colour as hex text, an
 * Auslastungsrelevant flag and a numeric status id.
 */
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class TerminartWebServiceItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("bezeichnung")]
        public string Bezeichnung { get; set; }

        [JsonProperty("farbeHex")]
        public string FarbeHex { get; set; }

        [JsonProperty("auslastungsrelevant")]
        public bool Auslastungsrelevant { get; set; }

        [JsonProperty("statusId")]
        public int StatusId { get; set; }
    }
}
