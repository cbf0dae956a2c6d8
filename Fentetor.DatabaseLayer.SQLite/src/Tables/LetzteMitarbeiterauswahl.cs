namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Die zuletzt ausgewählten Mitarbeiter pro Erfasser.</summary>
    internal class LetzteMitarbeiterauswahl : IEntity<int>
    {
        /// <summary>Primary Key.</summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>Die Id des zugeordneten Erfassers.</summary>
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public int ErfasserId { get; set; }

        /// <summary>Die Id des zugeordneten Mitarbeiters.</summary>
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public int MitarbeiterId { get; set; }
    }
}
