using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fentetor.Apps.Common.Helper
{
    /// <summary>
    /// Static helpers that turn order, hand-order and service ids into display names and folder
    /// paths; every lookup goes through the given database, and unknown entries fall back to
    /// resource texts.
    /// </summary>
    public static class AuftragLeistungFunctions
    {
        /// <summary>
        /// Gibt den Ordnerpfad zurück in dem sich der mit der angegebenen AuftragsId identifizierte
        /// Auftrag befindet. Bei Handaufträgen wird die HandauftragsId verwendet.
        /// </summary>
        /// <returns></returns>
        public static String GetOrdnerpfad(AuftragId? auftragsId, Guid? handauftragsId, IDatabaseService db)
        {
            // A null list means the order itself was not found; an empty list means it sits at the
            // root, which joins to an empty path.
            var pfadnamen = GetOrdnernamen(auftragsId, handauftragsId, db);

            if (pfadnamen == null)
            {
                return AppResourcesCommon.AuftragUnbekannt;
            }
            
            // Names run from the outermost folder inward, e.g. ["A","B"] gives "A/B".
            return String.Join("/", pfadnamen);
        }

        /// <summary>
        /// Gibt die Namen der Ordner zurück, in denen sich der Auftrag bzw. Handauftrag befindet.
        /// Wenn der Auftrag nicht gefunden wird, wird null zurückgegeben.
        /// </summary>
        /// <param name="auftragsId"></param>
        /// <param name="handauftragsId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetOrdnernamen(AuftragId? auftragsId, Guid? handauftragsId, IDatabaseService db)
        {
            // A hand-order id takes precedence; the order id is only used when no hand-order id is
            // given.
            if (handauftragsId == null)
            {
                // The database is cast to IAuftragRepository, so the passed instance must
                // implement it or this throws InvalidCastException.
                return GetOrdnernamen(auftragsId, db);
            }

            return GetOrdnernamen(handauftragsId.Value, db);
        }

        private static IEnumerable<String> GetOrdnernamen(AuftragId? auftragsId, IAuftragRepository db)
        {
            var auftrag = db.GetAuftragById(auftragsId);

            if (auftrag == null)
            {
                return null;
            }

            // A VaterId of 0 means the order has no parent folder.
            if (auftrag.VaterId != 0)
            {
                return GetOrdnernamen(auftrag.VaterId, db);
            }

            return new List<String>();
        }

        private static IEnumerable<String> GetOrdnernamen(Guid handauftragsId, IDatabaseService db)
        {
            var handauftrag = db.GetHandauftragByUuid(handauftragsId);

            if (handauftrag == null)
            {
                return null;
            }

            if (handauftrag.VaterId != 0)
            {
                // The parent of a hand order is looked up among the order folders, the same as for
                // a regular order.
                return GetOrdnernamen(handauftrag.VaterId, db);
            }

            return new List<String>();
        }

        private static IEnumerable<String> GetOrdnernamen(int vaterId, IAuftragRepository db)
        {
            // Returns null only when the direct parent is missing; missing ancestors further up
            // are replaced by a placeholder instead.
            var ordner = db.GetAuftragsordnerById((AuftragId)vaterId);

            if (ordner == null)
            {
                return null;
            }

            var namen = new List<String> { ordner.BezeichnungGeraet };

            // Walks up parent by parent and inserts each name at the front, so the list ends
            // ordered from root to the direct parent. A missing ancestor ends the walk after its
            // placeholder is added. The loop has no guard against a cycle in VaterId.
            while (ordner != null && ordner.VaterId != 0)
            {
                ordner = db.GetAuftragsordnerById((AuftragId)ordner.VaterId);
                namen.Insert(0, ordner != null ? ordner.BezeichnungGeraet : AppResourcesCommon.AuftragUnbekannt);
            }

            return namen;
        }

        /// <summary>
        /// Gibt die Auftragsbezeichnung zurück.
        /// Es wird auf die Datenbank zugegriffen.
        /// Wenn sich die AuftragsId gar nicht in der Datenbank
        /// befindet, dann wird der String AppResourcesCommon.AuftragUnbekannt
        /// zurückgegeben.
        /// </summary>
        /// <param name="auftragsId"></param>
        /// <returns></returns>
        public static String GetAuftragsbezeichnung(AuftragId? auftragsId, Guid? handauftragsId, IDatabaseService db)
        {
            // A hand order is resolved by its Uuid and never falls back to the order id, even when
            // its lookup fails.
            if (handauftragsId != null)
            {
                var handauftrag = db.GetHandauftragByUuid(handauftragsId.Value);
                if (handauftrag == null)
                {
                    return AppResourcesCommon.HandauftragUnbekannt;
                }

                return handauftrag.Bezeichnung;
            }

            var auftrag = db.GetAuftragById(auftragsId);

            if (auftrag == null)
            {
                return AppResourcesCommon.AuftragUnbekannt;
            }
            else
            {
                return auftrag.BezeichnungGeraet;
            }
        }

        /// <summary>
        /// Gibt die Auftragsbezeichnung einer angegebenen Zeitbuchung zurück.
        /// Es wird nicht auf die Datenbank zugegriffen.
        /// Wenn der zugehörige Handauftrag oder der zugehörige Auftrag gelöscht wurde,
        /// dann wird der String AppResourcesCommon.AuftragUnbekannt bzw. .HandauftragUnbekannt
        /// zurückgegeben.
        /// </summary>
        /// <param name="zeitbuchung"></param>
        /// <returns></returns>
        public static String GetAuftragsbezeichnung(IZeitbuchung zeitbuchung)
        {
            // Uses only the names stored on the booking. An empty name is treated as a deleted
            // order or hand order.
            if (zeitbuchung.HandauftragsId != null)
            {
                if (String.IsNullOrEmpty(zeitbuchung.Handauftragsbezeichnung)) {
                    return AppResourcesCommon.HandauftragUnbekannt;
                }

                return zeitbuchung.Handauftragsbezeichnung;
            }

            if (String.IsNullOrEmpty(zeitbuchung.Auftragsbezeichnung))
            {
                return AppResourcesCommon.AuftragUnbekannt;
            }

            return zeitbuchung.Auftragsbezeichnung;
        }

        /// <summary>
        /// Gibt den Pfad eines Auftrag in Form von Strings zurück.
        /// </summary>
        /// <param name="auftragsbaumItem"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetAuftragspfadnamen(AuftragsbaumItem auftragsbaumItem, IDatabaseService db)
        {
            // Folder names of the item, followed by its own name as the last entry. If its folders
            // cannot be found, the list holds just the item's name.
            var namen = GetOrdnernamen((AuftragId?)auftragsbaumItem.AuftragsId, auftragsbaumItem.HandauftragsId, db)?.ToList();

            if (namen == null)
            {
                namen = new List<String>();
            }
            
            namen.Add(auftragsbaumItem.Bezeichnung);

            return namen;
        }

        /// <summary>
        /// Gibt den Auftragseintrag in einer Liste zurück, mit Einrückung versehen.
        /// </summary>
        /// <param name="auftragsbaumItem"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetAuftragspfadMitEinrueckung(this AuftragsbaumItem auftragsbaumItem, IDatabaseService db)
        {
            var namen = GetAuftragspfadnamen(auftragsbaumItem, db).ToList();
            PfadnamenEinruecken(namen);

            return namen;
        }

        /// <summary>
        /// Nimmt die übergebende Liste und rückt alle Eintragungen, bis auf den ersten ein. 
        /// </summary>
        /// <returns></returns>
        public static void PfadnamenEinruecken(List<String> namen)
        {
            // The first entry is left as is; entry i gets i-1 indent steps of four spaces and then
            // "└ ". For example, ["A","B","C"] becomes ["A","└ B","    └ C"].
            for (var i = 1; i < namen.Count; i++)
            {
                var indent = "";
                for (var j = 0; j < i - 1; j++)
                {
                    indent += "    ";
                }

                namen[i] = indent + "└ " + namen[i];
            }
        }

        /// <summary>
        /// Baut einen bereits bestehenden Dateibaum näch und gibt diesen zurück.
        /// </summary>
        /// <param name="auftragsbaumItem"></param>
        /// <param name="pfad"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetGeladenerAuftragspfadMitEinrueckung(this AuftragsbaumItem auftragsbaumItem, List<string> pfad)
        {
            // Copies the path so the caller's list is not changed. The path entries are expected
            // to be indented already; only the new last entry is indented here.
            List<string> namen = new List<string>(pfad);

            if (!namen.Any())
            {
                return new List<String> { auftragsbaumItem.Bezeichnung };
            }

            String indent = "";
            // The new entry lands at index pfad.Count, so it gets pfad.Count-1 indent steps, the
            // same as PfadnamenEinruecken would give that position.
            for (var j = 0; j < pfad.Count - 1; j++)
            {
                indent += "    ";
            }

            namen.Add(indent + "└ " + auftragsbaumItem.Bezeichnung);

            return namen;
        }
        /// <summary>
        /// Gibt den Ordnereintrag inklusive Name des übergebenen Parent mit Einrückung in einer Liste zurück.
        /// </summary>
        /// <param name="ordnerAuftragsbaumItem"></param>
        /// <param name="parent"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static IEnumerable<String> GetOrdnerpfadMitEinrueckung(this AuftragsbaumItem ordnerAuftragsbaumItem, AuftragsbaumItem parent, IDatabaseService db)
        {
            //pfad mit einrückung erstellungsschleife, pfad aus übergebener datenstruktur
            List<string> namen = new List<string>();

            // A parent without a name is treated as the root, so only the folder itself is
            // returned, without indent.
            if ((parent != null) && (!String.IsNullOrEmpty(parent.Bezeichnung)))
            {
                namen.AddRange(GetAuftragspfadnamen(parent, db).ToList());
            }

            namen.Add(ordnerAuftragsbaumItem.Bezeichnung);

            // Same indentation as in PfadnamenEinruecken, applied to the parent path plus this
            // folder.
            for (var i = 1; i < namen.Count; i++)
            {
                var indent = "";
                for (var j = 0; j < i - 1; j++)
                {
                    indent += "    ";
                }

                namen[i] = indent + "└ " + namen[i];
            }

            return namen;
        }

        /// <summary>
        /// Gibt die Leistungsbezeichnung zurück.
        /// Es wird auf die Datenbank zugegriffen.
        /// Wenn sich die AuftragsId gar nicht in der Datenbank
        /// befindet, dann wird der String AppResourcesCommon.LeistungUnbekannt
        /// zurückgegeben.
        /// </summary>
        /// <param name="leistungsId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static String GetLeistungsbezeichnung(LeistungId? leistungsId, IDatabaseService db)
        {
            var leistung = db.GetLeistung(leistungsId);
            if (leistung == null)
            {
                return AppResourcesCommon.LeistungUnbekannt;
            }

            return leistung.Bezeichnung;
        }

        /// <summary>
        /// Gibt die Leistung einer Leistungsid zurück.
        /// </summary>
        /// <param name="leistungsId"></param>
        /// <param name="db"></param>
        public static ILeistung GetLeistung(int? leistungsId, IDatabaseService db)
        {
            return db.GetLeistung((LeistungId?)leistungsId);
        }

        /// <summary>
        /// Gibt eine Liste von Leistungen paassend zum übergebenen Auftrag zurück.
        /// Es wird auf die Datenbank zugegriffen.
        /// </summary>
        /// <param name="auftragId"></param>
        /// <param name="db"></param>
        public static List<ILeistung> GetLeistungenVonAuftrag(AuftragId? auftragId, IDatabaseService db)
        {
            // Without a work plan, all services assigned to the employee are offered, sorted by
            // name. With a work plan, the plan's order is kept and ids with no matching service
            // are dropped.
            var arbeitsplan = db.GetArbeitsplanFuerAuftrag(auftragId);
            var alleLeistungen = db.GetAlleLeistungen();

            if (arbeitsplan == null)
            {
                return alleLeistungen.Where(l => l.IstMitarbeiterZugeordnet).OrderBy(l => l.Bezeichnung).ToList();
            }
            else
            {
                var arbeitsplanIds = arbeitsplan.GetLeistungsIds().ToList();

                List<ILeistung> leistungenInArbeitsplan;
                // NurZugeordneteLeistungen additionally limits the plan to services assigned to
                // the employee.
                if (arbeitsplan.NurZugeordneteLeistungen)
                {
                    leistungenInArbeitsplan = alleLeistungen.Where(l => arbeitsplanIds.Contains(l.Id) && l.IstMitarbeiterZugeordnet).ToList();
                }
                else
                {
                    leistungenInArbeitsplan = alleLeistungen.Where(l => arbeitsplanIds.Contains(l.Id)).ToList();
                }

                // If the plan repeats an id, the service appears once for each repeat.
                return arbeitsplanIds
                    .Select(api => leistungenInArbeitsplan.FirstOrDefault(l => l.Id == api))
                    .Where(l => l != null)
                    .ToList();
            }
        }
    }
}
