/*
 * A sqlite-net table mapping for rows keyed by a caller-supplied string Id, with dates and status
 * held as strings and one integer foreign key to Mitarbeiter. Rows are filled either through the
 * full constructor or, when sqlite-net reads them back, through the empty one.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly, unlike the public
    /// mappings beside it.
    /// </summary>
    class Urlaubsantrag : IEntity<String>
    {
        [PrimaryKey]
        public String Id { get; set; }
        public String VonDatum { get; set; }
        public String BisDatum { get; set; }
        public String Tagesbewertung { get; set; }
        public String Antragsdatum { get; set; }
        public String Antragstatus { get; set; }
        /// <summary>
        /// The SQLiteNetExtensions ForeignKey attribute records the Mitarbeiter relation; no
        /// navigation property in this class uses it.
        /// </summary>
        [ForeignKey(typeof(Mitarbeiter))]
        public Int32 AntragstellerId { get; set; }
        public String GenehmigerVollerName { get; set; }
        public String BemerkungAntragsteller { get; set; }
        public String BemerkungGenehmiger { get; set; }
        public String Vertretung { get; set; }
        /// <summary>
        /// Stored as Int64, unlike the string date columns above; its unit is not fixed by this
        /// class.
        /// </summary>
        public Int64 LetzterBearbeitungszeitpunktInstant { get; set; }

        /// <summary>
        /// Copies each argument into the property of the same name, one to one, with no checks, so
        /// null strings are stored as given.
        /// </summary>
        public Urlaubsantrag(String id, String vonDatum, String bisDatum, String tagesbewertung, String antragsdatum, String antragstatus, Int32 antragstellerId, String genehmigerVollerName, String bemerkungAntragsteller, String bemerkungGenehmiger, String vertretung, Int64 letzterBearbeitungszeitpunktInstant)
        {
            Id = id;
            VonDatum = vonDatum;
            BisDatum = bisDatum;
            Tagesbewertung = tagesbewertung;
            Antragsdatum = antragsdatum;
            Antragstatus = antragstatus;
            AntragstellerId = antragstellerId;
            GenehmigerVollerName = genehmigerVollerName;
            BemerkungAntragsteller = bemerkungAntragsteller;
            BemerkungGenehmiger = bemerkungGenehmiger;
            Vertretung = vertretung;
            LetzterBearbeitungszeitpunktInstant = letzterBearbeitungszeitpunktInstant;
        }

        /// <summary>
        /// sqlite-net needs a parameterless constructor to create objects when it reads rows, so
        /// removing this breaks queries on this table.
        /// </summary>
        public Urlaubsantrag()
        {
        }
    }
}
