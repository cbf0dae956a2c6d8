namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Auftrag.
    /// </summary>
    internal class Auftrag : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the VaterId.
        /// </summary>
        public int VaterId { get; set; }

        /// <summary>
        ///     Gets or sets the Bezeichnung.
        /// </summary>
        public string Bezeichnung { get; set; }

        /// <summary>
        ///     Gets or sets the BezeichnungNormal.
        /// </summary>
        public string BezeichnungNormal { get; set; }

        /// <summary>
        ///     Gets or sets the Beschreibung.
        /// </summary>
        public string Beschreibung { get; set; }

        /// <summary>
        ///     Gets or sets the Nummer.
        /// </summary>
        public string Nummer { get; set; }

        /// <summary>
        ///     Gets or sets the Beginn.
        /// </summary>
        public string Beginn { get; set; }

        /// <summary>
        ///     Gets or sets the Ende.
        /// </summary>
        public string Ende { get; set; }

        /// <summary>
        ///     Gets or sets the Strasse.
        /// </summary>
        public string Strasse { get; set; }

        /// <summary>
        ///     Gets or sets the Hausnummer.
        /// </summary>
        public string Hausnummer { get; set; }

        /// <summary>
        ///     Gets or sets the Postleitzahl.
        /// </summary>
        public string Postleitzahl { get; set; }

        /// <summary>
        ///     Gets or sets the Ort.
        /// </summary>
        public string Ort { get; set; }

        /// <summary>
        ///     Gets or sets the Land.
        /// </summary>
        public string Land { get; set; }

        /// <summary>
        ///     Gets or sets the Laendercode.
        /// </summary>
        public string Laendercode { get; set; }

        /// <summary>
        ///     Gets or sets the Latitude.
        /// </summary>
        public string Latitude { get; set; }

        /// <summary>
        ///     Gets or sets the Longitude.
        /// </summary>
        public string Longitude { get; set; }

        /// <summary>
        ///     Gets or sets the Kundenname.
        /// </summary>
        public string Kundenname { get; set; }

        /// <summary>
        ///     Gets or sets the Ansprechpartner.
        /// </summary>
        public string Ansprechpartner { get; set; }

        /// <summary>
        ///     Gets or sets the Telefonnummer.
        /// </summary>
        public string Telefonnummer { get; set; }

        /// <summary>
        ///     Gets or sets the Faxnummer.
        /// </summary>
        public string Faxnummer { get; set; }

        /// <summary>
        ///     Gets or sets the Emailadresse.
        /// </summary>
        public string Emailadresse { get; set; }

        /// <summary>
        ///     Gets a basic information for debug trace
        /// </summary>
        /// <returns>
        ///     String with the basic data
        /// </returns>
        public override string ToString()
        {
            // Only the identifying fields are included. Address and contact fields are left out of
            // this trace text.
            return string.Format(
                "Id={0}, VaterId={1}, Bezeichnung={2}, Nummer={3}",
                this.Id,
                this.VaterId,
                this.Bezeichnung,
                this.Nummer);
        }
    }
}
