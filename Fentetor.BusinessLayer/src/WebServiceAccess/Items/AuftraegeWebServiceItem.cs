/*
 * Carries one Auftrag as exchanged with the web service. Newtonsoft.Json maps every property to
 * the fixed JSON key in its JsonProperty attribute, so the C# names may change freely but the keys
 * must match the server exactly. Besides the order data, it holds an object address, a billing
 * address, a position and a list of contact entries. All of these are nullable strings or arrays,
 * and nothing is parsed or checked here.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Auftrag.
    /// </summary>
    public class AuftraegeWebServiceItem
    {
        /// <summary>
        /// ID des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// ID des Auftragsordners, dem der Auftrag zugeordnet ist.
        /// </summary>
        [JsonProperty(PropertyName = "vaterId")]
        public int VaterId { get; set; }

        /// <summary>
        /// Auftragsbezeichnung.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnung")]
        public string? Bezeichnung { get; set; }

        /// <summary>
        /// Bezeichnung des Geräts.
        /// </summary>
        [JsonProperty(PropertyName = "bezeichnungGeraet")]
        public string? BezeichnungGeraet { get; set; }

        /// <summary>
        /// Beschreibung des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "beschreibung")]
        public string? Beschreibung { get; set; }

        /// <summary>
        /// Auftragsnummer.
        /// </summary>
        [JsonProperty(PropertyName = "nummer")]
        public string? Nummer { get; set; }

        /// <summary>
        /// Beginndatum des Auftrags im Format "dd.mm.yyyy" in Server-Zeit.
        /// </summary>
        [JsonProperty(PropertyName = "beginn")]
        public string? Beginn { get; set; }

        /// <summary>
        /// Ablaufdatum des Auftrags im Format "dd.mm.yyyy" in Server-Zeit.
        /// </summary>
        [JsonProperty(PropertyName = "ende")]
        public string? Ende { get; set; }

        /// <summary>
        /// The objektadresse group describes the object address and is kept apart from the billing
        /// fields further down, which hold the same kind of values.
        /// </summary>
        [JsonProperty(PropertyName = "objektadresseKundenname")]
        public string? ObjektadresseKundenname { get; set; }

        [JsonProperty(PropertyName = "objektadresseAnsprechpartner")]
        public string? ObjektadresseAnsprechpartner { get; set; }

        [JsonProperty(PropertyName = "objektadresseStrasse")]
        public string? ObjektadresseStrasse { get; set; }

        [JsonProperty(PropertyName = "objektadresseHausnummer")]
        public string? ObjektadresseHausnummer { get; set; }

        [JsonProperty(PropertyName = "objektadressePostleitzahl")]
        public string? ObjektadressePostleitzahl { get; set; }

        [JsonProperty(PropertyName = "objektadresseOrt")]
        public string? ObjektadresseOrt { get; set; }

        [JsonProperty(PropertyName = "objektadresseLand")]
        public string? ObjektadresseLand { get; set; }

        /// <summary>
        /// From here to Land the C# names carry no prefix, but every JSON key starts with
        /// rechnungsadresse, so these are the billing address fields. The postcode key is
        /// rechnungsadressePlz, not the spelled-out form used by the object address.
        /// </summary>
        [JsonProperty(PropertyName = "rechnungsadresseKundenname")]
        public string? Kundenname { get; set; }

        [JsonProperty(PropertyName = "rechnungsadresseAnsprechpartner")]
        public string? Ansprechpartner { get; set; }

        [JsonProperty(PropertyName = "rechnungsadresseStrasse")]
        public string? Strasse { get; set; }

        [JsonProperty(PropertyName = "rechnungsadresseHausnummer")]
        public string? Hausnummer { get; set; }

        [JsonProperty(PropertyName = "rechnungsadressePlz")]
        public string? Postleitzahl { get; set; }

        [JsonProperty(PropertyName = "rechnungsadresseOrt")]
        public string? Ort { get; set; }

        [JsonProperty(PropertyName = "rechnungsadresseLand")]
        public string? Land { get; set; }

        /// <summary>
        /// Both position values are kept as unparsed strings and stay null when their key is
        /// absent.
        /// </summary>
        [JsonProperty(PropertyName = "objektPosBreite")]
        public string? PosBreite { get; set; }

        [JsonProperty(PropertyName = "objektPosLaenge")]
        public string? PosLaenge { get; set; }

        /// <summary>
        /// Each Kontaktinfo pairs a kind id with its text; the array is null, not empty, when the
        /// JSON lacks the key.
        /// </summary>
        [JsonProperty(PropertyName = "kontaktinfos")]
        public Kontaktinfo[]? Kontaktinfos { get; set; }

        /// <summary>
        /// Shows only the identifying fields, and null strings render as empty. For example, Id 7
        /// and VaterId 3 with null strings give "Id=7, VaterId=3, BezeichnungGeraet=, Bezeichnung=,
        /// Nummer=".
        /// </summary>
        public override string ToString()
            => $"Id={Id}, VaterId={VaterId}, BezeichnungGeraet={BezeichnungGeraet}, Bezeichnung={Bezeichnung}, Nummer={Nummer}";
    }
}
