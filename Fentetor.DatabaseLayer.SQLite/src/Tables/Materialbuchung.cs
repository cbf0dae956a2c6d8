namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;
    using IEntity = Fentetor.BusinessLayer.Domainmodel.IEntity<string>;

    /// <summary>
    /// Eine Materialbuchung ist einer Position innerhalb eines Formulars,
    /// beispielsweise Materialliste, zugeordnet.
    /// </summary>
    public class Materialbuchung : IEntity
    {
        /// <summary>Primärschlüssel.</summary>
        [PrimaryKey]
        [NotNull]
        public string Id { get; set; }

        /// <summary>Fremdschlüssel zum zugeordneten Formularkopfsatz.</summary>
        [ForeignKey(typeof(Formular))]
        public string FormularId { get; set; }

        /// <summary>Die Id des Auftragsknotens, zu dem der beim Handauftrag zugeordnet ist.</summary>
        public int? AuftragsId { get; set; }

        /// <summary>Die Id des Handauftrags.</summary>
        public string HandauftragsId { get; set; }

        /// <summary>Id des zugeordneten Erfassers (Mitarbeiter).</summary>
        public int ErfasserId { get; set; }

        /// <summary>Die Id des ausgewählten Materialstammsatzes.</summary>
        public int? MaterialId { get; set; }

        /// <summary>
        /// Sicherungsdatenfeld:
        /// Die Bezeichnung des Materialstammsatzes zum Zeitpunkt der
        /// Fertigstellung des Formulars sichern.
        /// </summary>
        public string Materialbezeichnung { get; set; }

        /// <summary>
        /// Sicherungsdatenfeld:
        /// Die allgemein übliche Bezeichnung für Artikelnummer eines Materials,
        /// bzw. Artikels.
        /// </summary>
        public string Artikelnummer { get; set; }

        /// <summary>
        /// Die Id der im Materialstamm zugeordneten Grundmengeneinheit. Wenn die
        /// Mengeneinheit des verbrauchten Materials anders ist als die im Materialstamm
        /// zugeordnete und die Umrechnung gepflegt ist (Id > 0), berechnet sich damit der
        /// Endbestand. Dies ist sinnvoll für ein einfaches Ausführungslager.
        /// </summary>
        public int? EinheitId { get; set; }

        /// <summary>
        /// Sicherungsdatenfeld:
        /// Die zum erfassungszeitpunkt zugeordnete Einheit des Materialbestands.
        /// </summary>
        public string Einheit { get; set; }

        /// <summary>
        /// Die vom Benutzer erfasste Menge des Materialverbrauchs
        /// oder Rückgabe.
        /// </summary>
        [NotNull]
        public decimal Menge { get; set; }

        /// <summary>
        /// The prices and the discount are nullable, so null means no value was recorded, which is
        /// different from zero.
        /// </summary>
        public decimal? Einkaufspreis { get; set; }

        public decimal? Verkaufspreis { get; set; }

        public decimal? RabattInProzent { get; set; }

        /// <summary>
        /// LetzteAenderungInstant is declared NotNull and as a long, so an entity that is never set
        /// is stored with 0.
        /// </summary>
        [NotNull]
        public long LetzteAenderungInstant { get; set; }
    }
}
