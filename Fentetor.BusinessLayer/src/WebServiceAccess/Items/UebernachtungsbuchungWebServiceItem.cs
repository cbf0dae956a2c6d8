/*
 * JSON shape of an Uebernachtungsbuchung. Dates and timestamps stay as raw strings, while the
 * identifiers are typed as Guid or int.
 */
using System;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class UebernachtungsbuchungWebServiceItem
    {
        /// <summary>
        /// Newtonsoft.Json reads the Guid from its JSON string form, so malformed text fails
        /// deserialization.
        /// </summary>
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }

        [JsonProperty("datum")]
        public string Datum { get; set; }

        [JsonProperty("ressourceId")]
        public int RessourceId { get; set; }

        [JsonProperty("auftragsId")]
        public int? AuftragsId { get; set; }

        /// <summary>
        /// Nullable, so an absent or null handauftragsId leaves this null while AuftragsId may be
        /// set instead.
        /// </summary>
        [JsonProperty("handauftragsId")]
        public Guid? HandauftragsId { get; set; }

        [JsonProperty("zeitstempelUtc")]
        public string ZeitstempelUtc { get; set; }

        /// <summary>
        /// Zone text kept next to ZeitstempelUtc; nothing here combines or checks the two.
        /// </summary>
        [JsonProperty("zeitstempelZone")]
        public string ZeitstempelZone { get; set; }

        [JsonProperty("uebernachtungsartId")]
        public int UebernachtungsartId { get; set; }

        [JsonProperty("bemerkung")]
        public string Bemerkung { get; set; }

        [JsonProperty("statusId")]
        public int StatusId { get; set; }
    }
}
