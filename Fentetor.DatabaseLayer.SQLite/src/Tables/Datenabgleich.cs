namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Datenabgleich speichert den Typ und Zeitpunkt der letzten Aktualisierung.
    /// </summary>
    internal class Datenabgleich : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the Abgleichtyp.
        /// </summary>
        public string Abgleichtyp { get; set; }

        /// <summary>
        ///     Gets or sets the ZeitstempelInstant.
        /// </summary>
        public long ZeitstempelInstant { get; set; }
    }
}
