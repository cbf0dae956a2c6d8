namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;
    using IEntity = Fentetor.BusinessLayer.Domainmodel.IEntity<string>;

    /// <summary>
    ///     Eine Zeitbuchung ist einer Terminposition innerhalb eines
    ///     Formulars, beispielsweise Zeitliste, zugeordnet.
    /// </summary>
    public class FormularZeitbuchung : IEntity
    {
        /// <summary>Primärschlüssel.</summary>
        [PrimaryKey]
        [NotNull]
        public string Id { get; set; }

        /// <summary>Fremdschlüssel zum zugeordneten Formularkopfsatz.</summary>
        [ForeignKey(typeof(Formular))]
        [NotNull]
        public string FormularId { get; set; }

        /// <summary>Das Datum der Leistung.</summary>
        [NotNull]
        public string Datum { get; set; }

        /// <summary>Die Uhrzeit der Leistung.</summary>
        public string VonUhrzeit { get; set; }

        /// <summary>Dauer der Leistung in Minuten.</summary>
        [NotNull]
        public int DauerMinuten { get; set; }

        /// <summary>Unbezahlte Pause in Minuten.</summary>
        [NotNull]
        public int PauseMinuten { get; set; }

        /// <summary>Der volle Name des zugeordneten Mitarbeiters.</summary>
        public string MitarbeiterVollerName { get; set; }

        /// <summary>Die Id des (berechnungsrelevanten) Mitarbeiterdatensatzes.</summary>
        public int? MitarbeiterId { get; set; }

        /// <summary>Die Personalnummer des zugeordneten Mitarbeiters.</summary>
        public string Personalnr { get; set; }

        /// <summary>Die vorhandene Qualifikationsnummer im Mitarbeiterdatensatz.</summary>
        public string Qualifikation { get; set; }

        /// <summary>
        ///     Der vom Mitarbeiterdatensatz geerbe Wert für eine
        ///     einfache kundenspezifische Anpassung.
        /// </summary>
        public string Text1 { get; set; }

        /// <summary>
        ///     Der vom Mitarbeiterdatensatz geerbe Wert für eine
        ///     einfache kundenspezifische Anpassung.
        /// </summary>
        public string Text2 { get; set; }
    }
}
