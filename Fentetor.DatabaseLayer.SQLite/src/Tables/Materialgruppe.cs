namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;
    using System.Collections.Generic;

    /// <summary>
    /// Liste von Materialbestand, beispielsweise Handelsware oder Leergut.
    /// </summary>
    /// <remarks>
    /// Produktiv werden in der Regel nur die Gruppen Lager (default) und Handelgut
    /// verwendet.
    /// </remarks>
    public class Materialgruppe : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>Gets or sets die Id der Materialgruppe.</summary>
        public int? VaterId { get; set; }

        /// <summary>Gets or sets die Bezeichnung der Materialgruppe.</summary>
        public string Bezeichnung { get; set; }

        /// <summary>Gets or sets den Materialgruppenstatus (-1 = geloescht; 0 = inaktuell; 1 = aktuell).</summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Gibt an wofür dieser Artikel zugelässig ist.
        /// In einfachen Fällen genügen die de facto Standardgruppen 'Handelsgut'
        /// und 'Lager'.
        /// </summary>
        [ManyToMany(typeof(MaterialMaterialgruppe))]
        public List<Material> Materialien { get; set; }
    }
}
