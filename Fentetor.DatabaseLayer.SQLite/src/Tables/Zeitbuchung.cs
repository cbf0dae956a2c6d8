/*
 * A sqlite-net table mapping whose integer Id is assigned by SQLite on insert, while Uuid carries
 * a separate required string identifier. Start time, start zone, LeistungsId, MitarbeiterId and
 * several flags are NOT NULL columns; end time and both position groups are nullable.
 * TeambuchungId and ZeitbuchungsgruppeId are string foreign keys; the latter is the key that
 * Zeitbuchungsgruppe.Zeitbuchungen reads through.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    class Zeitbuchung : IEntity<Int32>
    {
        /// <summary>
        /// AutoIncrement lets SQLite pick the key on insert, and sqlite-net writes the new value
        /// back into Id.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public Int32 Id { get; set; }
        [NotNull]
        public String Uuid { get; set; }
        /// <summary>
        /// NotNull on a value type only adds the column constraint; the property itself can never
        /// be null.
        /// </summary>
        [NotNull]
        public Int64 VonInstant { get; set; }
        [NotNull]
        public String VonTimeZoneId { get; set; }
        /// <summary>
        /// Nullable and paired with BisTimeZoneId, which has no NotNull either, so a row can be
        /// stored without an end.
        /// </summary>
        public Int64? BisInstant { get; set; }
        public String BisTimeZoneId { get; set; }
        [NotNull]
        public Int32 LeistungsId { get; set; }
        public Int32 AuftragsId { get; set; }
        public String HandauftragsId { get; set; }
        public Int32 ErfasserId { get; set; }
        [NotNull]
        public Int32 MitarbeiterId { get; set; }
        public String Ordnerpfad { get; set; }
        public String Auftragsbezeichnung { get; set; }
        public String Handauftragsbezeichnung { get; set; }
        public String Leistungsbezeichnung { get; set; }
        public String Bemerkung { get; set; }
        [ForeignKey(typeof(Teambuchung))]
        public String TeambuchungId { get; set; }
        /// <summary>
        /// SQLiteNetExtensions uses this key to fill Zeitbuchungsgruppe.Zeitbuchungen when a group
        /// is read with its children.
        /// </summary>
        [ForeignKey(typeof(Zeitbuchungsgruppe))]
        public String ZeitbuchungsgruppeId { get; set; }
        /// <summary>
        /// Each position group has nullable latitude, longitude, timestamp and accuracy, so either
        /// group can be stored empty.
        /// </summary>
        public Double? PosVonBreite { get; set; }
        public Double? PosVonLaenge { get; set; }
        public Int64? PosVonZeitstempelInstant { get; set; }
        public Int32? PosVonGenauigkeit { get; set; }
        public String PosVonStatus { get; set; }
        public Double? PosBisBreite { get; set; }
        public Double? PosBisLaenge { get; set; }
        public Int64? PosBisZeitstempelInstant { get; set; }
        public Int32? PosBisGenauigkeit { get; set; }
        public String PosBisStatus { get; set; }
        [NotNull]
        public Boolean IstFeierabend { get; set; }
        [NotNull]
        public Boolean IstUebertragen { get; set; }
        /// <summary>
        /// Status is a required string here, whereas the other mappings store an integer StatusId.
        /// </summary>
        [NotNull]
        public String Status { get; set; }
        [NotNull]
        public Boolean AusserHaus { get; set; }
        public Int32? GefahreneKilometer { get; set; }
    }
}
