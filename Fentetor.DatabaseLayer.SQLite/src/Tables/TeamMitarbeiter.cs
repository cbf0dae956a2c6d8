namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Ordnet einen Mitarbeiter einem Team zu.</summary>
    internal class TeamMitarbeiter : IEntity<int>
    {
        /// <summary>Primary Key.</summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>Die Id des zugeordneten Teams.</summary>
        [ForeignKey(typeof(Team))]
        [NotNull]
        public string TeamId { get; set; }

        /// <summary>Die Id des zugeordneten Mitarbeiters.</summary>
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public int MitarbeiterId { get; set; }
    }
}
