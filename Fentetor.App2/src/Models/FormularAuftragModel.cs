namespace Fentetor.App2.Models
{
    /// <summary>
    /// Auftrag im Bearbeitungs-Formular
    /// </summary>
    public class FormularAuftragModel
    {
        /// <summary>
        /// Gets or sets the auftrag identifier.
        /// </summary>
        /// <value>
        /// The auftrag identifier.
        /// </value>
        public int? AuftragId { get; set; }

        /// <summary>
        /// Gets or sets the bezeichnung normal.
        /// </summary>
        /// <value>
        /// The bezeichnung normal.
        /// </value>
        public string BezeichnungNormal { get; set; }

        /// <summary>
        /// Gets or sets the bezeichnung.
        /// </summary>
        /// <value>
        /// The bezeichnung.
        /// </value>
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Gets or sets the beschreibung.
        /// </summary>
        /// <value>
        /// The beschreibung.
        /// </value>
        public string Beschreibung { get; set; }

        /// <summary>
        /// Gets or sets the nummer.
        /// </summary>
        /// <value>
        /// The nummer.
        /// </value>
        public string Nummer { get; set; }

        /// <summary>
        /// Gets or sets the kundendaten.
        /// </summary>
        /// <value>
        /// The kundendaten.
        /// </value>
        public FormularKundendatenModel Kundendaten { get; set; }
    }
}
