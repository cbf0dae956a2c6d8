/*
 * Shape shared by Auftrag-like entities: parent id, number, texts, customer data and an optional
 * date span as NodaTime LocalDate.
 */
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IAuftragLike : IEntity<int>
    {
        int VaterId { get; set; }

        string BezeichnungGeraet { get; set; }

        string Beschreibung { get; set; }

        string Nummer { get; set; }

        /// <summary>
        /// Beginn and Ende are nullable, so either end of the span may be absent.
        /// </summary>
        LocalDate? Beginn { get; set; }

        LocalDate? Ende { get; set; }

        IKundendaten Kundendaten { get; set; }

        string Bezeichnung { get; set; }
    }
}
