namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Ressourcendatei hält als Kopie lokale Dateien mit der
    ///     Zuordnung des Dateinamen zur lokalen WORD-Nachricht-Id (URI).
    /// </summary>
    internal class Ressourcendatei : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the Zeitstempel.
        /// </summary>
        public long Zeitstempel { get; set; }

        /// <summary>
        ///     Gets or sets the Dateiname.
        /// </summary>
        public string Dateiname { get; set; }

        /// <summary>
        ///     Gets or sets the Dateityp.
        /// </summary>
        public string Dateityp { get; set; }

        /// <summary>
        ///     Gets or sets the Titel.
        /// </summary>
        public string Titel { get; set; }
    }
}
