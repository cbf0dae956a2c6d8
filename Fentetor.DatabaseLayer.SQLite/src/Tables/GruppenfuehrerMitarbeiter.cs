namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Weist einen Mitarbeiter einem Gruppenführer zu.</summary>
    public class GruppenfuehrerMitarbeiter : IEntity<int>
    {
        /// <summary>Primary Key.</summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>Die Id des zugeordneten Gruppenführers.</summary>
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public int GruppenfuehrerId { get; set; }

        /// <summary>Die Id des zugeordneten technischen Mitarbeiters.</summary>
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public int MitarbeiterId { get; set; }
    }
}
