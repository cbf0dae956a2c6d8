/*
 * Contract for storing one server download in a single call: order folders, orders, work plans,
 * services, absences and balance lists arrive together as web service item collections.
 */
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Auftragsdaten, die vom Server kommen in der Datenbank.
    /// </summary>
    public interface IAuftragsdatenRepository
    {
        void StoreAuftragsdaten(IReadOnlyCollection<AuftragsordnerWebServiceItem> auftragsordner, IReadOnlyCollection<AuftraegeWebServiceItem> auftraege, IReadOnlyCollection<ArbeitsplanWebServiceItem> arbeitsplaene, IReadOnlyCollection<LeistungWebServiceItem> leistungen, IReadOnlyCollection<FehlzeitWebServiceItem> fehlzeiten, IReadOnlyCollection<SaldolisteWebServiceItem> saldolisten);
    }
}
