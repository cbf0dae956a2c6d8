namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>
    ///     Kalender Informationen.
    /// </summary>
    internal class Kalender : IEntity<string>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        ///     Gets or sets die Beginnzeit.
        /// </summary>
        public string VonDatum { get; set; }

        /// <summary>
        ///     Gets or sets die Endezeit.
        /// </summary>
        public string BisDatum { get; set; }

        /// <summary>
        ///     Gets or sets den Zeitraum.
        /// </summary>
        public string DauerTermin { get; set; }

        /// <summary>
        ///     Gets or sets die Beschreibung einer Kalenderkomponente.
        /// </summary>
        public string Betreff { get; set; }

        /// <summary>
        ///     Gets or sets den Nutzer des Termins.
        /// </summary>
        [ForeignKey(typeof(Mitarbeiter))]
        public int NutzerId { get; set; }

        /// <summary>
        ///     Gets or sets den Nutzer des Termins.
        /// </summary>
        public string KalenderNutzer { get; set; }

        /// <summary>
        ///     Gets or sets die Id des Kalenders.
        /// </summary>
        public string KalenderId { get; set; }

        /// <summary>
        ///     Gets or sets ob es sich um einen ganzen Tag handelt.
        /// </summary>
        public string Ganztaegig { get; set; }

        /// <summary>
        ///     Gets or sets die Wiederholungen.
        /// </summary>
        public string Wiederholungen { get; set; }

        /// <summary>
        ///     Gets or sets the Beschreibung eines Termins.
        /// </summary>
        public string BeschreibungTermin { get; set; }

        /// <summary>
        ///     Gets or sets den Ersteller eines Termins.
        /// </summary>
        public string Terminersteller { get; set; }

        /// <summary>
        ///     Gets or sets den  Ort des Termins.
        /// </summary>
        public string Ort { get; set; }

        /// <summary>
        ///     Gets or sets die Erinnerung.
        /// </summary>
        public string Erinnerung { get; set; }

        /// <summary>
        ///     Gets or sets die Terminart.
        /// </summary>
        public string TerminArt { get; set; }

        /// <summary>
        ///     Gets or sets den letzten Bearbeitungszeitpunkt.
        /// </summary>
        public long LetzterBearbeitungszeitpunkt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Kalender" /> class.
        /// </summary>
        /// <param name="id">Die Id</param>
        /// <param name="vonDatum">Die Beginnzeit.</param>
        /// <param name="bisDatum">Die Endezeit.</param>
        /// <param name="dauerTermin">Der Zeitraum.</param>
        /// <param name="bertreff">Die Beschreibung einer Kalenderkomponente.</param>
        /// <param name="nutzerId">Der Nutzer des Termins.</param>
        /// <param name="kalenderNutzer">Der Nutzer des Termins.</param>
        /// <param name="ganzteagig">Ob es sich um einen ganzen Tag handelt.</param>
        /// <param name="wiederholung">Die Wiederholungen.</param>
        /// <param name="beschreibungTermin">Die Beschreibung eines Termins.</param>
        /// <param name="letzterBearbeitungszeitpunkt">Der letzte Besarbeitungszeitpunkt.</param>
        /// <param name="terminersteller">Der Ersteller eines Termins.</param>
        /// <param name="ort">Der Ort des Termins.</param>
        /// <param name="erinnerung">Ob es eine Erinnerung gibt.</param>
        /// <param name="terminart">Die Terminart.</param>
        public Kalender(
            string id,
            string vonDatum,
            string bisDatum,
            string dauerTermin,
            string bertreff,
            int nutzerId,
            string kalenderNutzer,
            string ganzteagig,
            string wiederholung,
            string beschreibungTermin,
            long letzterBearbeitungszeitpunkt,
            string terminersteller,
            string ort,
            string erinnerung,
            string terminart)
        {
            // Parameters map one-to-one onto properties in the order given. Note that bertreff is
            // stored in Betreff and ganzteagig in Ganztaegig.
            this.Id = id;
            this.VonDatum = vonDatum;
            this.BisDatum = bisDatum;
            this.DauerTermin = dauerTermin;
            // The value is assigned as passed, with no null or format check. The date, duration
            // and flag values all stay strings exactly as supplied.
            this.Betreff = bertreff;
            // NutzerId is declared as a foreign key to Mitarbeiter, so it should hold the Id of an
            // existing Mitarbeiter row.
            this.NutzerId = nutzerId;
            this.KalenderNutzer = kalenderNutzer;
            this.Ganztaegig = ganzteagig;
            this.Wiederholungen = wiederholung;
            this.BeschreibungTermin = beschreibungTermin;
            // LetzterBearbeitungszeitpunkt is the only numeric time value here. VonDatum and
            // BisDatum stay as the strings passed in.
            this.LetzterBearbeitungszeitpunkt = letzterBearbeitungszeitpunkt;
            this.Terminersteller = terminersteller;
            this.Ort = ort;
            this.Erinnerung = erinnerung;
            this.TerminArt = terminart;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Kalender" /> class.
        /// </summary>
        public Kalender()
        {
        }
    }
}
