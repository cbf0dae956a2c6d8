namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using System.Collections.Generic;
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Ein Team von Mitarbeitern innerhalb einer Zeitbuchungsgruppe.</summary>
    internal class Team : IEntity<string>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>Gets or sets die Id der zugeordneten Zeitbuchungsgruppe.</summary>
        [ForeignKey(typeof(Zeitbuchungsgruppe))]
        [NotNull]
        public string ZeitbuchungsgruppeId { get; set; }

        /// <summary>Gets or sets die Teammitglieder.</summary>
        [ManyToMany(typeof(TeamMitarbeiter), CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public List<Mitarbeiter> Teammitglieder { get; set; }

        /// <summary>Gets or sets die Teambuchungen.</summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Teambuchung> Teambuchungen { get; set; }
    }
}
