namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Auftrag.
    /// </summary>
    public class AuftragsordnerWebServiceItem
    {
        /// <summary>
        /// ID des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// ID des Auftragsordners, dem der Auftrag zugeordnet ist - be <c>null</c> denkbar.
        /// </summary>
        [JsonProperty(PropertyName = "vaterId")]
        public int? VaterId { get; set; }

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
        /// Ablaufsdatum des Auftrags im Format "dd.mm.yyyy" in Server-Zeit.
        /// </summary>
        [JsonProperty(PropertyName = "ende")]
        public string? Ende { get; set; }

        /// <summary>
        /// Strasse des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "strasse")]
        public string? Strasse { get; set; }

        /// <summary>
        /// Hausnummer des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "hausnummer")]
        public string? Hausnummer { get; set; }

        /// <summary>
        /// Postleitzahl des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "plz")]
        public string? Postleitzahl { get; set; }

        /// <summary>
        /// Ort des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "ort")]
        public string? Ort { get; set; }

        /// <summary>
        /// Land des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "land")]
        public string? Land { get; set; }

        /// <summary>
        /// Landescode des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "laendercode")]
        public string? Laendercode { get; set; }

        /// <summary>
        /// Breite des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "objektPosBreite")]
        public string? PosBreite { get; set; }

        /// <summary>
        /// Länge des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "objektPosLaenge")]
        public string? PosLaenge { get; set; }

        /// <summary>
        /// Kundenname im Auftrag.
        /// </summary>
        [JsonProperty(PropertyName = "kundenname")]
        public string? Kundenname { get; set; }

        /// <summary>
        /// Ansprechpartner des Auftrags.
        /// </summary>
        [JsonProperty(PropertyName = "ansprechpartner")]
        public string? Ansprechpartner { get; set; }

        /// <summary>
        /// Telefonnummer des Ansprechpartners.
        /// </summary>
        [JsonProperty(PropertyName = "telefon")]
        public string? Telefonnummer { get; set; }

        /// <summary>
        /// Faxnummer des Ansprechpartners.
        /// </summary>
        [JsonProperty(PropertyName = "fax")]
        public string? Faxnummer { get; set; }

        /// <summary>
        /// E-Mail-Adresse des Ansprechpartners.
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string? Emailadresse { get; set; }

        /// <summary>
        /// Same output format as the order item; VaterId prints empty when it is null.
        /// </summary>
        public override string ToString()
            => $"Id={Id}, VaterId={VaterId}, BezeichnungGeraet={BezeichnungGeraet}, Bezeichnung={Bezeichnung}, Nummer={Nummer}";
    }
}
