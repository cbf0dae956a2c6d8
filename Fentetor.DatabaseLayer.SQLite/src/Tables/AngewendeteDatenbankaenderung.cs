namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Angewendeten Datenbankaenderung.
    /// </summary>
    internal class AngewendeteDatenbankaenderung : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the Guid.
        /// </summary>
        public string Guid { get; set; }
    }
}
