namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>Ordnet einen Materialstammsatz einer Materialgruppe zu.</summary>
    public class MaterialMaterialgruppe : IEntity<int>
    {
        /// <summary>Schlüssel nur für die Link-Tabelle.</summary>
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        /// <summary>Die Id des Materialstammsatzes.</summary>
        [ForeignKey(typeof(Material))]
        public int MaterialId { get; set; }

        /// <summary>Die Id der Materialgruppe.</summary>
        [ForeignKey(typeof(Materialgruppe))]
        public int MaterialgruppeId { get; set; }
    }
}
