namespace Fentetor.App2.Models
{
    /// <summary>
    /// Werte des Kunden im Formular
    /// </summary>
    public class FormularKundendatenModel
    {
        /// <summary>
        /// Adresse
        /// </summary>
        /// <value>
        /// The adresse.
        /// </value>
        public FormularAdresseModel Adresse { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        /// <value>
        /// The kundenname.
        /// </value>
        public string Kundenname { get; set; }

        /// <summary>
        /// Gets or sets the ansprechpartner.
        /// </summary>
        /// <value>
        /// The ansprechpartner.
        /// </value>
        public string Ansprechpartner { get; set; }

        /// <summary>
        /// Gets or sets the telefonnummer.
        /// </summary>
        /// <value>
        /// The telefonnummer.
        /// </value>
        public string Telefonnummer { get; set; }

        /// <summary>
        /// Gets or sets the faxnummer.
        /// </summary>
        /// <value>
        /// The faxnummer.
        /// </value>
        public string Faxnummer { get; set; }

        /// <summary>
        /// Gets or sets the emailadresse.
        /// </summary>
        /// <value>
        /// The emailadresse.
        /// </value>
        public string Emailadresse { get; set; }

    }
}
