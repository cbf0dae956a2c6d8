/*
 * Declares storage for overnight-stay bookings and stay kinds. Kinds are stored from web-service
 * items. Bookings are stored as domain objects and read back either for one employee or as those
 * newer than a given DateTime.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Uebernachtungsbuchungen und Uebernachtungsarten in der Datenbank.
    /// </summary>
    public interface IUebernachtungsRepository
    {
        void StoreUebernachtungsbuchungen(IReadOnlyCollection<IUebernachtungsbuchung> objList);

        /// <summary>
        /// The order id and the manual-order Guid are both nullable, the kind comes as an int id,
        /// and the timestamp as a zone string plus a DateTime.
        /// </summary>
        IUebernachtungsbuchung CreateOrGetUebernachtungsbuchung(Guid uuid, LocalDate datum, RessourceId maId, AuftragId? auftragId, Guid? handauftragId, int artId, string bemerkung, EStatus status, string zeitstempelZone, DateTime zeitstempelUtc);

        IEnumerable<IUebernachtungsbuchung> GetUebernachtungsbuchungenFuerMitarbeiter(RessourceId maId);

        IEnumerable<IUebernachtungsbuchung> GetUebernachtungsbuchungenNeuerAls(DateTime neuerAls);

        void StoreUebernachtungsarten(IReadOnlyCollection<UebernachtungsartWebServiceItem> objectlist);

        IEnumerable<IUebernachtungsart> GetAlleUebernachtungsarten();
    }
}
