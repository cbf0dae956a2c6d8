/*
 * Stores text modules from web-service items and reads them all back as a read-only collection of
 * domain objects.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Textbausteine in der Datenbank.
    /// </summary>
    public interface ITextbausteinRepository
    {
        void StoreTextbausteine(IEnumerable<TextbausteinWebServiceItem> objectlist);

        IReadOnlyCollection<ITextbaustein> GetAlleTextbausteine();
    }
}
