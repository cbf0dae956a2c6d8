/*
 * Describes one form for the web service, with its metadata, an optional PDF, and nested material
 * and time bookings. The timestamp is stored as two JSON values, epoch milliseconds and a zone id,
 * and the Zeitstempel property joins them into a NodaTime ZonedDateTime.
 */
using NodaTime;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class FormularWebServiceItem
    {
        [JsonProperty(PropertyName = "uuid")]
        public string? Uuid { get; set; }

        [JsonProperty(PropertyName = "formularvorlageId")]
        public string? FormularvorlageId { get; set; }

        [JsonProperty(PropertyName = "formulartyp")]
        public int Formulartyp { get; set; }

        /// <summary>
        /// Excluded from JSON. The getter looks up ZeitstempelZeitzone in the TZDB provider, so
        /// reading fails unless that field holds a known zone id, as it does after a set.
        /// </summary>
        [JsonIgnore]
        public ZonedDateTime Zeitstempel
        {
            get => new ZonedDateTime(Instant.FromUnixTimeMilliseconds(ZeitstempelEpoch), DateTimeZoneProviders.Tzdb[ZeitstempelZeitzone]);
            set
            {
                // Sub-millisecond parts of the instant are dropped, so a get after a set returns
                // the same zone but the instant truncated to whole milliseconds.
                ZeitstempelEpoch = value.ToInstant().ToUnixTimeMilliseconds();
                ZeitstempelZeitzone = value.Zone.Id;
            }
        }

        [JsonProperty(PropertyName = "zeitstempelEpoch")]
        public long ZeitstempelEpoch { get; set; }

        [JsonProperty(PropertyName = "zeitstempelZeitzone")]
        public string? ZeitstempelZeitzone { get; set; }

        [JsonProperty(PropertyName = "auftragsId")]
        public int? AuftragsId { get; set; }

        [JsonProperty(PropertyName = "handauftragsId")]
        public string? HandauftragsId { get; set; }

        [JsonProperty(PropertyName = "erfasserId")]
        public int ErfasserId { get; set; }

        [JsonProperty(PropertyName = "adresse")]
        public string? Adresse { get; set; }

        [JsonProperty(PropertyName = "projekt")]
        public string? Projekt { get; set; }

        [JsonProperty(PropertyName = "leistungsdatum")]
        public string? Leistungsdatum { get; set; }

        [JsonProperty(PropertyName = "leistungsinfo")]
        public string? Leistungsinfo { get; set; }

        [JsonProperty(PropertyName = "belegnummer")]
        public string? Belegnummer { get; set; }

        [JsonProperty(PropertyName = "dateiname")]
        public string? Dateiname { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes a byte array as a base64 string.
        /// </summary>
        [JsonProperty(PropertyName = "pdf")]
        public byte[]? Pdf { get; set; }

        [JsonProperty(PropertyName = "materialbuchungen")]
        public IReadOnlyCollection<MaterialbuchungWebServiceItem>? Materialbuchungen { get; set; }

        [JsonProperty(PropertyName = "zeitbuchungen")]
        public IReadOnlyCollection<FormularZeitbuchungWebServiceItem>? Zeitbuchungen { get; set; }
    }
}
