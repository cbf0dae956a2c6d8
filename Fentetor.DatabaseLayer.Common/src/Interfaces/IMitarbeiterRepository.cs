/*
 * Contract for employees and group leaders: stored together from web service items, read by
 * RessourceId, by id list or by App2 id, and checked with a bool. It also keeps the last employee
 * selection for each recording user.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Mitarbeiter, Gruppenfuehrer und die letzte Mitarbeiterauswahl in der Datenbank.
    /// </summary>
    public interface IMitarbeiterRepository
    {
        void StoreMitarbeiterMitGruppenfuehrern(IEnumerable<MitarbeiterWebServiceItem> mitarbeiter, IEnumerable<GruppenfuehrerMitarbeiterWebServiceItem> gruppenfuehrer);

        void EntwicklungsfunktionMitarbeiterTabelleLeeren();

        IReadOnlyCollection<IMitarbeiter> GetAlleMitarbeiter();

        IMitarbeiter GetMitarbeiter(RessourceId id);

        IReadOnlyCollection<IMitarbeiter> GetMitarbeiterList(IReadOnlyCollection<RessourceId> ids);

        IMitarbeiter GetMitarbeiterMitApp2Id(int app2Id);

        IGruppenfuehrer GetGruppenfuehrer(RessourceId mitarbeiterId);

        bool CheckMitarbeiter();

        /// <summary>
        /// Keyed by the recording user's RessourceId; StoreLetzteMitarbeiterauswahl writes what
        /// this reads.
        /// </summary>
        IReadOnlyCollection<RessourceId> GetLetzteMitarbeiterauswahl(RessourceId erfasserId);

        void StoreLetzteMitarbeiterauswahl(RessourceId erfasserId, IEnumerable<RessourceId> mitarbeiterIds);
    }
}
