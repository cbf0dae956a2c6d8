/*
 * Declares storage for appointments and their kinds. Both are stored from web-service items and
 * read back as domain objects, appointments for a given set of employee ids. Stored appointments
 * are deleted by int id.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Termine und Terminarten in der Datenbank.
    /// </summary>
    public interface ITerminlisteRepository
    {
        void StoreTerminliste(IReadOnlyCollection<TerminlisteWebServiceItem> objList);

        IEnumerable<ITermin> GetAlleTermineFuerMitarbeiter(IReadOnlyCollection<RessourceId> ids);

        int DeleteTerminliste(IReadOnlyCollection<int> idList);

        void StoreTerminarten(IReadOnlyCollection<TerminartWebServiceItem> objList);

        IEnumerable<ITerminart> GetAlleTerminarten();
    }
}
