/*
 * Holds a special booking made by an employee at an instant. It has optional order, Leistung,
 * manual order and daily report references and a list of key-value properties. The constructor
 * only copies its arguments.
 */
using NodaTime;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Sonderbuchung : ISonderbuchung
    {
        public Sonderbuchung(int id, int mitarbeiterId, int? auftragId, int? leistungId, string handauftragId, string bautagesberichtId, Instant zeitstempel, ESonderbuchungstyp sonderbuchungstyp, IEnumerable<ISonderbuchungseigenschaft> sonderbuchungseigenschaften)
        {
            Id = id;
            MitarbeiterId = mitarbeiterId;
            AuftragId = auftragId;
            LeistungId = leistungId;
            HandauftragId = handauftragId;
            BautagesberichtId = bautagesberichtId;
            Zeitstempel = zeitstempel;
            Sonderbuchungstyp = sonderbuchungstyp;
            Sonderbuchungseigenschaften = sonderbuchungseigenschaften;
        }

        public int Id { get; set; }

        public int MitarbeiterId { get; set; }

        public int? AuftragId { get; set; }

        public int? LeistungId { get; set; }

        /// <summary>
        /// Unlike the Guid manual order ids in Medium and Materialbuchung, these two references are
        /// plain strings.
        /// </summary>
        public string HandauftragId { get; set; }

        public string BautagesberichtId { get; set; }

        public Instant Zeitstempel { get; set; }

        public ESonderbuchungstyp Sonderbuchungstyp { get; set; }

        /// <summary>
        /// The sequence is stored as passed, not copied, so later changes to the collection behind
        /// it show through.
        /// </summary>
        public IEnumerable<ISonderbuchungseigenschaft> Sonderbuchungseigenschaften { get; set; }
    }
}
