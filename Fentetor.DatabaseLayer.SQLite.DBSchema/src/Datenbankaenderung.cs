/*
 * Holds one schema change: a Guid fixed at construction, a label, its SQL, an applied flag and the
 * Ids of prerequisite changes; the constructor gives every settable member an empty or false
 * default.
 */
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.SQLite.DBSchema
{
    public class Datenbankaenderung
    {
        /// <param name="id"> Unique Id of the data base changes</param> 
        public Datenbankaenderung(System.Guid id)
        {
            Id = id;
            AbhaengigVon = new List<System.Guid>();
            Bezeichnung = "";
            Angewendet = false;
            SqlSkript = "";
        }

        public System.Guid Id { get; }

        public string Bezeichnung { get; set; }
        
        public bool Angewendet { get; set; }

        public List<System.Guid> AbhaengigVon { get; set; }
        
        public string SqlSkript { get; set; }
    }
}
