/*
 * A sqlite-net table mapping for rows keyed by a caller-supplied string Id, linked to Mitarbeiter
 * via ErfasserId. Teams cascade on every operation, while Zeitbuchungen are only loaded on read
 * through Zeitbuchung.ZeitbuchungsgruppeId and are never written when the group is saved.
 */
using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    class Zeitbuchungsgruppe : IEntity<String>
    {
        [PrimaryKey]
        public String Id { get; set; }
        [NotNull]
        public String Datum { get; set; }
        [ForeignKey(typeof(Mitarbeiter))]
        [NotNull]
        public Int32 ErfasserId { get; set; }
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Team> Teams { get; set; }
        /// <summary>
        /// ReadOnly means saving the group never writes this list; changes to its entries must be
        /// stored separately.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead, ReadOnly = true)]
        public List<Zeitbuchung> Zeitbuchungen { get; set; }
    }
}
