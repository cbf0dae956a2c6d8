namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>Gibt die logische Dateiinformation über ein Bild an.</summary>
    internal class Medium : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>Gets or sets the Dateipfad.</summary>
        public string Dateipfad { get; set; }

        /// <summary>Gets or sets the Mimetype.</summary>
        public string Mimetype { get; set; }

        /// <summary>Gets or sets den Typ des Mediums (Bild, Sketch, andere Anlage).</summary>
        public string Typ { get; set; }

        /// <summary>Gets or sets the ZeitstempelInstant.</summary>
        public long ZeitstempelInstant { get; set; }
        
        /// <summary>Gets or sets die Id der Zeitzone zum Zeitstempel.</summary>
        public string ZeitstempelTimeZoneId { get; set; }

        /// <summary>Gets or sets die Auftragsid.</summary>
        public int AuftragsId { get; set; }

        /// <summary>Gets or sets die Handauftragsid.</summary>
        public string HandauftragsId { get; set; }

        /// <summary>Gets or sets the ErfasserId.</summary>
        public int ErfasserId { get; set; }
        
        /// <summary>Gets or sets die FormularId.</summary>
        public string FormularId { get; set; }

        /// <summary>Gets or sets die LeistungsId.</summary>
        public int LeistungsId { get; set; }

        /// <summary>Gets or sets the Bemerkung.</summary>
        public string Bemerkung { get; set; }

        /// <summary>Gets or sets a value indicating whether gets or sets the IstUebertragen.</summary>
        public bool IstUebertragen { get; set; }
    }
}
