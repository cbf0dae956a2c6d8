/*
 * Contract for configuration values: created or fetched by key with a string value and an ETyp,
 * stored and read as sequences, and deleted by int ids.
 */
using Fentetor.BusinessLayer.Domainmodel;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Konfigurationswerte in der Datenbank.
    /// </summary>
    public interface IKonfigurationRepository
    {
        void StoreKonfigurationen(IEnumerable<IKonfiguration> objectlist);

        IKonfiguration CreateOrGetKonfiguration(string keyId, string wert, ETyp typ);

        IEnumerable<IKonfiguration> GetKonfigurationen();

        void DeleteKonfigurationen(IEnumerable<int> idList);
    }
}
