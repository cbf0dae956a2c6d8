namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>Metadaten.</summary>
    internal class Metadaten : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>Gets or sets the Wert.</summary>
        public string Value { get; set; }
    }
}
