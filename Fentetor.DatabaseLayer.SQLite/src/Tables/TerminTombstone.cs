namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>
    /// Ersatz eines Terminparameter in der Berechnungsformel nach Wiederholung.
    /// </summary>
    public class TerminTombstone : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the TerminId.
        /// </summary>
        [ForeignKey(typeof(Termin))]
        public int TerminId { get; set; }

        /// <summary>
        ///     Gets or sets den Index (1..x).
        /// </summary>
        public int Index { get; set; }
    }
}
