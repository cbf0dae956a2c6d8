namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Mitarbeiter.
    /// </summary>
    internal class Mitarbeiter : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the Personalnummer.
        /// </summary>
        public string Personalnummer { get; set; }

        /// <summary>
        ///     Gets or sets the Anrede.
        /// </summary>
        public string Anrede { get; set; }

        /// <summary>
        ///     Gets or sets the Vorname.
        /// </summary>
        public string Vorname { get; set; }

        /// <summary>
        ///     Gets or sets the Nachname.
        /// </summary>
        public string Nachname { get; set; }

        /// <summary>
        ///     Gets or sets the WebappId.
        /// </summary>
        public int WebAppId { get; set; }

        /// <summary>
        ///     Gets or sets the AppId2.
        /// </summary>
        public int App2Id { get; set; }

        /// <summary>
        ///     Gets or sets the FormId.
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        ///     Gets or sets the Qualifikation.
        /// </summary>
        public string Qualifikation { get; set; }

        /// <summary>
        /// VollerName is a computed property with no setter. The full name is shown as "Nachname,
        /// Vorname", for example "Muster, Anna". A null part becomes empty text, so a missing
        /// Vorname gives "Muster, ".
        /// </summary>
        public string VollerName => string.Format("{0}, {1}", this.Nachname, this.Vorname);

        /// <summary>
        ///     Gets or sets the Kuerzel.
        /// </summary>
        public string Kuerzel { get; set; }
    }
}
