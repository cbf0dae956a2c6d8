/*
 * A sqlite-net table mapping whose Id property is the primary key and also fulfils IEntity<Int32>;
 * every other column is a plain value.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel;
using SQLite;

namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    public class Uebernachtungsart : IEntity<Int32>
    {
        [PrimaryKey]
        public Int32 Id { get; set; }
        public String Bezeichnung { get; set; }
        public String AenderungszeitpunktUtc { get; set; }
        public Int32 StatusId { get; set; }
    }
}
