/*
 * JSON shape of a Textbaustein entry, holding just a numeric id and its text.
 */
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class TextbausteinWebServiceItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
