/*
 * Carries one Handauftrag for the web service and translates its numeric sync status, sent under
 * the key syncstatusId, to and from the Handauftragsstatus enum.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Fentetor.BusinessLayer.Domainmodel;
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Handauftrag.
    /// </summary>
    public class HandauftraegeWebServiceItem
    {
        [JsonProperty(PropertyName = "uuid")]
        public string Uuid { get; set; }

        /// <summary>
        /// Raw short code; the two methods below tie these codes to enum values.
        /// </summary>
        [JsonProperty(PropertyName = "syncstatusId")]
        public short Status { get; set; }

        [JsonProperty(PropertyName = "vaterId")]
        public int? VaterId { get; set; }

        [JsonProperty(PropertyName = "bezeichnung")]
        public string Bezeichnung { get; set; }

        [JsonProperty(PropertyName = "beschreibung")]
        public string Beschreibung { get; set; }

        [JsonProperty(PropertyName = "mitarbeiterId")]
        public int MitarbeiterId { get; set; }

        [JsonProperty(PropertyName = "beginn")]
        public string Beginn { get; set; }

        [JsonProperty(PropertyName = "abschlussdatum")]
        public string Abschlussdatum { get; set; }

        [JsonProperty(PropertyName = "letzteAenderung")]
        public long LetzteAenderung { get; set; }

        /// <summary>
        /// Maps -1, 0, 2 and 5 to Verarbeitungsfehler, Neu, Uebernommen and Zugeordnet. Every other
        /// code, for example 1 or 3, also reads as Neu.
        /// </summary>
        public Handauftragsstatus GetHandauftragsstatusDomainmodel()
        {
            switch (Status)
            {
                case -1:
                    return Handauftragsstatus.Verarbeitungsfehler;
                case 0:
                    return Handauftragsstatus.Neu;
                case 2:
                    return Handauftragsstatus.Uebernommen;
                case 5:
                    return Handauftragsstatus.Zugeordnet;
                default:
                    return Handauftragsstatus.Neu;
            }
        }

        /// <summary>
        /// The inverse of the getter for the four listed values; any other enum value leaves Status
        /// unchanged. In a round trip, a received 3 reads as Neu and setting Neu back stores 0, so
        /// the original code is lost.
        /// </summary>
        public void SetHandauftragsstatusDomainmodel(Handauftragsstatus hs)
        {
            switch (hs)
            {
                case Handauftragsstatus.Verarbeitungsfehler:
                    Status = -1;
                    break;
                case Handauftragsstatus.Neu:
                    Status = 0;
                    break;
                case Handauftragsstatus.Uebernommen:
                    Status = 2;
                    break;
                case Handauftragsstatus.Zugeordnet:
                    Status = 5;
                    break;
            }
        }
    }
}
