/*
 * JSON shape of a Zeitbuchung. Start and end instants travel as Unix-millisecond strings, and the
 * two GPS timestamps as nullable millisecond numbers. Each is backed by an ignored Instant
 * property that the accessors convert to and from. Date and time strings, zones and positions are
 * plain values carried alongside, and nothing here keeps them in step with the instants.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using NodaTime;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class ZeitbuchungWebServiceItem
    {
        /// <summary>
        /// Ignored by JSON, so it is never sent or filled from the service.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("uuid")]
        [UsedImplicitly]
        public string Uuid { get; set; }

        /// <summary>
        /// The wire name auftragsordnerId differs from the C# name; renaming the property is
        /// harmless, changing the attribute string is not.
        /// </summary>
        [JsonProperty("auftragsordnerId")]
        [UsedImplicitly]
        public int OrdnerId { get; set; }

        [JsonProperty("auftragsordnerbezeichnung")]
        [UsedImplicitly]
        public string OrdnerBezeichnung { get; set; }

        [JsonProperty("auftragsId")]
        [UsedImplicitly]
        public int? AuftragsId { get; set; }

        [JsonProperty("auftragsbezeichnung")]
        [UsedImplicitly]
        public string AuftragsBezeichnung { get; set; }

        [JsonProperty("handauftragsId")]
        [UsedImplicitly]
        public string HandauftragsId { get; set; }

        [JsonProperty("handauftragsbezeichnung")]
        [UsedImplicitly]
        public string HandauftragsBezeichnung { get; set; }

        [JsonProperty("leistungsId")]
        [UsedImplicitly]
        public int LeistungsId { get; set; }

        [JsonProperty("leistungsbezeichnung")]
        [UsedImplicitly]
        public string LeistungsBezeichnung { get; set; }

        /// <summary>
        /// Backing value for VonTimeStamp; not serialized directly.
        /// </summary>
        [JsonIgnore]
        public Instant? InstantStart { get; set; }

        [JsonProperty("vonTimeStamp")]
        [UsedImplicitly]
        public string VonTimeStamp
        {
            // A null start is written as null; otherwise the value is the millisecond count as
            // decimal text, for example 1500 becomes "1500".
            get => InstantStart?.ToUnixTimeMilliseconds().ToString();
            // Expects decimal millisecond text, so "1500" becomes 1.5 seconds after the Unix
            // epoch; long.Parse rejects any other text, including null.
            set => InstantStart = Instant.FromUnixTimeMilliseconds(long.Parse(value));
        }
        
        /// <summary>
        /// Zone text stored as received; the conversion above ignores it.
        /// </summary>
        [JsonProperty("vonZeitzone")]
        [UsedImplicitly]
        public string VonZeitzone { get; set; }

        /// <summary>
        /// Backing value for BisTimeStamp, null when no end is known.
        /// </summary>
        [JsonIgnore]
        public Instant? InstantEnd { get; set; }

        [JsonProperty("bisTimeStamp")]
        [UsedImplicitly]
        public string BisTimeStamp
        {
            // A missing end is written as null, mirroring the setter's null branch.
            get => InstantEnd?.ToUnixTimeMilliseconds().ToString();
            // A null end is read back as null; long.Parse throws on non-numeric text.
            set => InstantEnd = value == null ? null : Instant.FromUnixTimeMilliseconds(long.Parse(value));
        }

        [JsonProperty("bisZeitzone")]
        [UsedImplicitly]
        public string BisZeitzone { get; set; }

        /// <summary>
        /// These four date and time strings are stored independently of InstantStart and
        /// InstantEnd.
        /// </summary>
        [JsonProperty("vonDateString")]
        [UsedImplicitly]
        public string VonDateString { get; set; }

        [JsonProperty("vonTimeString")]
        [UsedImplicitly]
        public string VonTimeString { get; set; }

        [JsonProperty("bisDateString")]
        [UsedImplicitly]
        public string BisDateString { get; set; }

        [JsonProperty("bisTimeString")]
        [UsedImplicitly]
        public string BisTimeString { get; set; }

        [JsonProperty("erfasserId")]
        [UsedImplicitly]
        public int ErfasserId { get; set; }

        [JsonProperty("mitarbeiterId")]
        [UsedImplicitly]
        public int MitarbeiterId { get; set; }

        [JsonProperty("bemerkung")]
        [UsedImplicitly]
        public string Bemerkung { get; set; }

        [JsonProperty("teambuchungId")]
        [UsedImplicitly]
        public string TeambuchungId { get; set; }

        [JsonProperty("zeitbuchungsgruppeId")]
        [UsedImplicitly]
        public string ZeitbuchungsgruppeId { get; set; }

        /// <summary>
        /// Nullable coordinates, so a booking without a position keeps both values null.
        /// </summary>
        [JsonProperty("posVonBreite")]
        [UsedImplicitly]
        public double? PosVonBreite { get; set; }

        [JsonProperty("posVonLaenge")]
        [UsedImplicitly]
        public double? PosVonLaenge { get; set; }

        /// <summary>
        /// Backing value for PosVonZeitstempel; not serialized directly.
        /// </summary>
        [JsonIgnore]
        public Instant? GpsZeitstempelVonInstant { get; set; }

        [JsonProperty("posVonZeitstempel")]
        [UsedImplicitly]
        public long? PosVonZeitstempel
        {
            // Null stays null in both directions; otherwise the value is Unix milliseconds as a
            // JSON number.
            get => GpsZeitstempelVonInstant?.ToUnixTimeMilliseconds();
            set => GpsZeitstempelVonInstant = value == null ? null : Instant.FromUnixTimeMilliseconds(value.Value);
        }        

        [JsonProperty("posVonGenauigkeit")]
        [UsedImplicitly]
        public int? PosVonGenauigkeit { get; set; }

        [JsonProperty("posVonStatus")]
        [UsedImplicitly]
        public string PosVonStatus { get; set; }

        [JsonProperty("posBisBreite")]
        [UsedImplicitly]
        public double? PosBisBreite { get; set; }

        [JsonProperty("posBisLaenge")]
        [UsedImplicitly]
        public double? PosBisLaenge { get; set; }

        /// <summary>
        /// Backing value for PosBisZeitstempel, handled the same way as the start position
        /// timestamp.
        /// </summary>
        [JsonIgnore]
        public Instant? GpsZeitstempelBisInstant { get; set; }

        [JsonProperty("posBisZeitstempel")]
        [UsedImplicitly]
        public long? PosBisZeitstempel
        {
            get => GpsZeitstempelBisInstant?.ToUnixTimeMilliseconds();
            // A JSON null clears the instant, unlike a missing value, which leaves it untouched.
            set => GpsZeitstempelBisInstant = value == null ? null : Instant.FromUnixTimeMilliseconds(value.Value);
        } 

        [JsonProperty("posBisGenauigkeit")]
        [UsedImplicitly]
        public int? PosBisGenauigkeit { get; set; }

        [JsonProperty("posBisStatus")]
        [UsedImplicitly]
        public string PosBisStatus { get; set; }

        [JsonProperty("istFeierabend")]
        [UsedImplicitly]
        public bool IstFeierabend { get; set; }

        [JsonProperty("ausserHaus")]
        [UsedImplicitly]
        public bool AusserHaus { get; set; }

        [JsonProperty("gefahreneKilometer")]
        [UsedImplicitly]
        public int? GefahreneKilometer { get; set; }
    }
}
