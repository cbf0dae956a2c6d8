namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using System.Collections.Generic;
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Eine Buchung eines Teams.</summary>
    internal class Teambuchung : IEntity<string>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>Gets or sets die Id des zugeordneten Teams.</summary>
        [ForeignKey(typeof(Team))]
        [NotNull]
        public string TeamId { get; set; }

        /// <summary>Gets or sets die Zeitbuchungen.</summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Zeitbuchung> Zeitbuchungen { get; set; }
    }
}
