namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>
    ///     MitarbeiterTermin, Verbindungsklasse zwischen Termin und Mitarbeiter.
    /// </summary>
    internal class MitarbeiterTermin : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the MitarbeiterId.
        /// </summary>
        [ForeignKey(typeof(Mitarbeiter))]
        public int MitarbeiterId { get; set; }

        /// <summary>
        ///     Gets or sets the TerminId.
        /// </summary>
        [ForeignKey(typeof(Termin))]
        public int TerminId { get; set; }
    }
}
