namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;
    using System.Collections.Generic;

    /// <summary>Ein Artikel des Materialstamms.</summary>
    public class Material : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>Gets or sets die Id der Standardmengeneinheit.</summary>
        public int? StandardeinheitId { get; set; }

        /// <summary>Gets or sets die Artikelnummer.</summary>
        public string Nummer { get; set; }

        /// <summary>Gets or sets die Bezeichnung.</summary>
        public string Bezeichnung { get; set; }

        /// <summary>Gets or sets den Langtext.</summary>
        public string Langtext { get; set; }

        /// <summary>Gets or sets den Einkaufpreis.</summary>
        public decimal Einkaufspreis { get; set; }

        /// <summary>Gets or sets den Verkaufspreis.</summary>
        public decimal Verkaufspreis { get; set; }

        /// <summary>Gets or sets den Artikelstatus.</summary>
        public int StatusId { get; set; }

        /// <summary>
        ///     Wird als Sortierschlüssel für ausschließlich Inkremente der Tabelle 'Material' verwendet. Er wird benötigt, um die hochzuladenden Bewegungsdaten zu finden.
        ///     Wird mit CURRENT_TIMESTAMP des Erzeugers vorbelegt und nachfolgend von Fentetor.Oase.Services.Transformerservice „getauscht“: Der von Transformerservice gelieferte Wert wird lokal übernommen.
        /// </summary>
        public string LetzteAenderungUtc { get; set; }

        /// <summary>
        ///     Gibt an wofür dieser Artikel zugelässig ist.
        ///     In einfachen Fällen genügen die de facto Standardgruppen 'Handelsgut'
        ///     und 'Lager'.
        /// </summary>
        [ManyToMany(typeof(MaterialMaterialgruppe))]
        public List<Materialgruppe> Materialgruppen { get; set; }
    }
}
