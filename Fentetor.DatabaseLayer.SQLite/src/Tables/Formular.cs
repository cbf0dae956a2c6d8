namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using System.Collections.Generic;
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;
    using IEntity = Fentetor.BusinessLayer.Domainmodel.IEntity<string>;

    /// <summary>Ein Formular mit Kopfdaten und Buchungspositionen.</summary>
    public class Formular : IEntity
    {
        /// <summary>Primärschlüssel.</summary>
        [PrimaryKey]
        [NotNull]
        public string Id { get; set; }

        /// <summary>Die Id der berichtenden Formularvorlage.</summary>
        public string FormularvorlageId { get; set; }

        /// <summary>
        ///     Gibt an zu welcher Kategorie der berichtenden Formularvorlage dieses
        ///     Formular gehört (Zeitliste, Materialliste, usw.).
        /// </summary>
        [NotNull]
        public int Formulartyp { get; set; }

        /// <summary>Der Zeitstempel der Erstellung als EpochTime.</summary>
        [NotNull]
        public long ZeitstempelInstant { get; set; }

        /// <summary>Die Id der Zeitzone zum Zeitstempel.</summary>
        [NotNull]
        public string ZeitstempelTimeZoneId { get; set; }

        /// <summary>Die Id des aktuell gewählten Auftragsknotens.</summary>
        public int? AuftragsId { get; set; }

        /// <summary>Die Id des zum bearbeitenden Formular zugeordneten Handauftrag.</summary>
        public string HandauftragsId { get; set; }

        /// <summary>Die Id des ausgewählten Erfassers (Mitarbeiter).</summary>
        public int ErfasserId { get; set; }

        /// <summary>Die Adresse des zugeordneten Auftrag.</summary>
        public string Adresse { get; set; }

        /// <summary>Der Auftragsbezeichnung oder der Freitext beim Handauftrag.</summary>
        public string Projekt { get; set; }

        /// <summary>Das Datum der Leistungserbringung.</summary>
        public string Leistungsdatum { get; set; }

        /// <summary>Der Unterschriftstext.</summary>
        public string Leistungsinfo { get; set; }

        /// <summary>Eine auto- oder vom Benutzer vergebene Nummer.</summary>
        public string Belegnummer { get; set; }

        /// <summary>Der Dateiname des Formular im Dateisystem.</summary>
        public string Dateiname { get; set; }

        /// <summary>Eine Liste von Materialbuchungen die vom User erfasst wurden.</summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public List<Materialbuchung> Materialbuchungen { get; set; }

        /// <summary>Eine Liste von Zeitbuchungen die vom User erfasst wurden.</summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<FormularZeitbuchung> Zeitbuchungen { get; set; }
    }
}
