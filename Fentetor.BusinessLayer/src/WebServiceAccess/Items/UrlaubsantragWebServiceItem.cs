/*
 * JSON shape of an Urlaubsantrag. The three enums travel by member name, and the two NodaTime
 * instants are hidden from JSON. Each instant is exposed through a companion long property holding
 * Unix milliseconds, whose getter and setter convert in both directions.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NodaTime;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class UrlaubsantragWebServiceItem
    {
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }

        [JsonProperty("vonDatum")]
        public string VonDatum { get; set; }

        [JsonProperty("bisDatum")]
        public string BisDatum { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads the member name, so renaming an ETagesbewertung
        /// member changes the wire value.
        /// </summary>
        [JsonProperty("tagesbewertung")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ETagesbewertung Tagesbewertung { get; set; }

        [JsonProperty("abbautyp")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Abbautyp Abbautyp { get; set; }

        [JsonProperty("antragsdatum")]
        public string Antragsdatum { get; set; }

        [JsonProperty("antragstatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EUrlaubsantragstatus Antragstatus { get; set; }

        [JsonProperty("antragstellerId")]
        public int AntragstellerId { get; set; }

        [JsonProperty("genehmigerVollerName")]
        public string GenehmigerVollerName { get; set; }

        [JsonProperty("bemerkungAntragsteller")]
        public string BemerkungAntragsteller { get; set; }

        [JsonProperty("bemerkungGenehmiger")]
        public string BemerkungGenehmiger { get; set; }

        [JsonProperty("vertretung")]
        public string Vertretung { get; set; }

        /// <summary>
        /// Not serialized itself; JSON reaches it only through LetzteAenderungTimestamp.
        /// </summary>
        [JsonIgnore]
        public Instant LetzteAenderungZeitpunkt { get; set; }

        /// <summary>
        /// LetzteAenderungZeitpunkt Timestamp
        /// </summary>
        [JsonProperty("letzteAenderungZeitpunkt")]
        public long LetzteAenderungTimestamp
        {
            // Writes milliseconds since the Unix epoch; an unset Instant, which is the epoch, is
            // written as 0.
            get => Convert.ToInt64(LetzteAenderungZeitpunkt.ToUnixTimeMilliseconds());
            set => LetzteAenderungZeitpunkt = Instant.FromUnixTimeMilliseconds(value);
        }

        [JsonIgnore]
        public Instant? Abgleichszeitpunkt { get; set; }

        /// <summary>
        /// Abgleichszeitpunkt Timestamp
        /// </summary>
        [JsonProperty("abgleichszeitpunkt")]
        public long? AbgleichszeitpunktTimestamp
        {
            // The nullable value is boxed into Convert.ToInt64(object), which turns null into 0,
            // so a missing Abgleichszeitpunkt goes out as 0 rather than null.
            get => Convert.ToInt64(Abgleichszeitpunkt?.ToUnixTimeMilliseconds());
            set
            {
                // A JSON null is ignored, leaving whatever Abgleichszeitpunkt already held.
                if (value.HasValue)
                {
                    Abgleichszeitpunkt = Instant.FromUnixTimeMilliseconds(value.Value);
                }
            }
        }
    }
}
