/*
 * Describes one material booking with links to a form, an order or a hand order, the material and
 * unit by id and text, and the quantity and prices. Its last-change time lives in a NodaTime
 * Instant that JSON never sees. LetzteAenderungEpoch is the serialized form and converts to and
 * from Unix milliseconds on each access.
 */
using Newtonsoft.Json;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class MaterialbuchungWebServiceItem
    {
        [JsonProperty(PropertyName = "uuid")]
        public string Uuid { get; set; }

        [JsonProperty(PropertyName = "formularId")]
        public string FormularId { get; set; }

        [JsonProperty(PropertyName = "auftragsId")]
        public int? AuftragsId { get; set; }

        [JsonProperty(PropertyName = "handauftragsId")]
        public string HandauftragsId { get; set; }

        [JsonProperty(PropertyName = "erfasserId")]
        public int ErfasserId { get; set; }

        [JsonProperty(PropertyName = "materialId")]
        public int? MaterialId { get; set; }

        [JsonProperty(PropertyName = "materialbezeichnung")]
        public string Materialbezeichnung { get; set; }

        [JsonProperty(PropertyName = "artikelnummer")]
        public string Artikelnummer { get; set; }

        [JsonProperty(PropertyName = "einheitId")]
        public int? EinheitId { get; set; }

        [JsonProperty(PropertyName = "einheit")]
        public string Einheit { get; set; }

        /// <summary>
        /// Menge is non-nullable, so a missing key gives 0, whereas the prices and the discount
        /// stay null.
        /// </summary>
        [JsonProperty(PropertyName = "menge")]
        public decimal Menge { get; set; }

        [JsonProperty(PropertyName = "einkaufspreis")]
        public decimal? Einkaufspreis { get; set; }

        [JsonProperty(PropertyName = "verkaufspreis")]
        public decimal? Verkaufspreis { get; set; }

        [JsonProperty(PropertyName = "rabattInProzent")]
        public decimal? RabattInProzent { get; set; }

        [JsonIgnore]
        public Instant LetzteAenderungInstant { get; set; }

        /// <summary>
        /// For example, writing 1500 sets the instant 1.5 seconds after the Unix epoch, and reading
        /// then returns 1500. An untouched item holds the default Instant, which is the epoch
        /// itself, so it serializes 0.
        /// </summary>
        [JsonProperty(PropertyName = "letzteAenderungEpoch")]
        public long LetzteAenderungEpoch
        {
            get => Convert.ToInt64(LetzteAenderungInstant.ToUnixTimeMilliseconds());
            set => LetzteAenderungInstant = Instant.FromUnixTimeMilliseconds(value);
        }
    }
}
