/*
 * One contact entry: a byte-sized kind id plus its text, mapped to the keys kontaktinfoartId and
 * info.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    public class Kontaktinfo
    {
        [JsonProperty(PropertyName = "kontaktinfoartId")]
        public byte KontaktinfoartId { get; set; }

        [JsonProperty(PropertyName = "info")]
        public string Info { get; set; }
    }
}
