using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Arbeitsplaene in der Datenbank.
    /// </summary>
    public interface IArbeitsplanRepository
    {
        IArbeitsplan GetArbeitsplanFuerAuftrag(AuftragId? auftragsId);
    }
}
