using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.Utils;

namespace Fentetor.Apps.Common.ViewModels
{
    public class AuftragsbaumItem
    {
        public AuftragsbaumItem(string bezeichnung, string detail, int? auftragsId,
            Guid? handauftragsId, bool istHandauftrag, bool istOrdner, string source, int? vaterId)
        {
            Bezeichnung = bezeichnung;
            // A null, empty or whitespace detail becomes a single space, so this constructor never
            // leaves Detail empty.
            Detail = !string.IsNullOrWhiteSpace(detail) ? detail : " ";
            AuftragsId = auftragsId;
            HandauftragsId = handauftragsId;
            IstHandauftrag = istHandauftrag;
            IstOrdner = istOrdner;
            Source = source;
            VaterId = vaterId;
        }

        /// <summary>
        /// Database order: always a non-folder order entry. Its Nummer is shown as the detail line,
        /// and it has no handauftrag id.
        /// </summary>
        public AuftragsbaumItem(IAuftragLike auftrag)
        {
            Check.NotNull(auftrag);

            Bezeichnung = auftrag.BezeichnungGeraet;
            Detail = auftrag.Nummer;
            AuftragsId = auftrag.Id;
            HandauftragsId = null;
            IstHandauftrag = false;
            IstOrdner = false;
            Source = string.Empty;
            VaterId = auftrag.VaterId;
        }

        /// <summary>
        /// Hand order: identified by Uuid, never by AuftragsId, and shown with an empty detail.
        /// </summary>
        public AuftragsbaumItem(IHandauftrag ha)
        {
            Check.NotNull(ha);

            Bezeichnung = ha.Bezeichnung;
            Detail = string.Empty;
            AuftragsId = null;
            HandauftragsId = ha.Uuid;
            IstHandauftrag = true;
            IstOrdner = false;
            Source = string.Empty;
            VaterId = ha.VaterId;
        }

        public string Bezeichnung { get; }

        public string Detail { get; }

        /// <summary>
        ///     Auftrag ODER Ordner aus der Auftragsbaum-DB
        /// </summary>
        public int? AuftragsId { get; }

        /// <summary>
        ///     Handauftrag in Fentetor.Memo
        /// </summary>
        public Guid? HandauftragsId { get; }

        /// <summary>
        ///     TRUE: Handauftrag in Fentetor.Memo; FALSE: Auftrag aus DB
        /// </summary>
        public bool IstHandauftrag { get; }

        /// <summary>
        ///     Ist Ordner-Eintrag aus Auftragsdatenbank
        /// </summary>
        public bool IstOrdner { get; }

        /// <summary>
        ///     Ist Auftragsbaum-Eintrag aus Auftragsdatenbank UND qualifiziert für fentetor-Datenfunk
        /// </summary>
        public bool IstAuftrag => !IstHandauftrag && !IstOrdner;

        /// <summary>
        ///     Zeigepfad für das oberste Icon in der Materialbaum-Anzeige
        /// </summary>
        public string Source { get; }

        /// <summary>
        ///     Id vom Vater im Auftragsbaum
        /// </summary>
        public int? VaterId { get; }

        /// <summary>
        ///     Liste der Auftragspfadteile bezogen auf VaterId
        /// </summary>
        public IEnumerable<string> Auftragspfadteile { get; set; }

        /// <summary>
        /// Null ids render as empty text, for example "AuftragsId , HandauftragsId '…'".
        /// </summary>
        public override string ToString()
        {
            return $"AuftragsbaumItem(AuftragsId {AuftragsId}, HandauftragsId '{HandauftragsId}', " +
                   $"VaterId {VaterId}, Bez. '{Bezeichnung}')";
        }
    }
}
