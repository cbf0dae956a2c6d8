/*
 * A sqlite-net table mapping keyed by a string Id that nothing in the mapping generates, so each
 * row must get its key before insert; dates and timestamps are held as strings.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel;
using SQLite;

namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    public class Uebernachtungsbuchung : IEntity<String>
    {
        [PrimaryKey]
        public String Id { get; set; }
        public String Datum { get; set; }
        public Int32 RessourceId { get; set; }
        /// <summary>
        /// Nullable, so a row can be stored without an AuftragsId, unlike the required integer
        /// RessourceId.
        /// </summary>
        public Int32? AuftragsId { get; set; }
        public String HandauftragsId { get; set; }
        public String ZeitstempelUtc { get; set; }
        public String ZeitstempelZone { get; set; }
        public Int32 UebernachtungsartId { get; set; }
        public String Bemerkung { get; set; }
        public Int32 StatusId { get; set; }
        public Boolean Uebertragen { get; set; }
    }
}
