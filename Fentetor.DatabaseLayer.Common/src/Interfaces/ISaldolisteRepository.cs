using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Saldolisten in der Datenbank.
    /// </summary>
    public interface ISaldolisteRepository
    {
        ISaldoliste GetSaldolisteFuerMitarbeiter(RessourceId maId);
    }
}
