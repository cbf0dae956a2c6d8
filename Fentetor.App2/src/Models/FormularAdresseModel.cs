namespace Fentetor.App2.Models
{
    /// <summary>
    /// Adresse im Formular.
    /// </summary>
    public class FormularAdresseModel
    {
        /// <summary>
        /// Gets or sets the strasse.
        /// </summary>
        /// <value>
        /// The strasse.
        /// </value>
        public string Strasse { get; set; }

        /// <summary>
        /// Gets or sets the hausnummer.
        /// </summary>
        /// <value>
        /// The hausnummer.
        /// </value>
        public string Hausnummer { get; set; }


        /// <summary>
        /// Gets or sets the Postleitzahl.
        /// </summary>
        /// <value>
        /// The Postleitzahl.
        /// </value>
        public string Postleitzahl { get; set; }

        /// <summary>
        /// Gets or sets the ort.
        /// </summary>
        /// <value>
        /// The ort.
        /// </value>
        public string Ort { get; set; }

        /// <summary>
        /// Gets or sets the land.
        /// </summary>
        /// <value>
        /// The land.
        /// </value>
        public string Land { get; set; }
    }
}
