/*
 * Data-access contract for orders, order folders and manual orders, returned as IAuftragLike or
 * IHandauftrag. Orders and folders are read by nullable AuftragId, by id list or all at once;
 * manual orders are created or fetched by Guid, stored in batches, and deleted with an int result.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Auftraege, Auftragsordner und Handauftraege in der Datenbank.
    /// </summary>
    public interface IAuftragRepository
    {
        IAuftragLike GetAuftragById(AuftragId? auftragsId);

        IReadOnlyCollection<IAuftragLike> GetAuftraegeByIds(IReadOnlyCollection<AuftragId> idList);

        IEnumerable<IAuftragLike> GetAlleAuftraege();

        bool CheckAuftraege();

        IAuftragLike GetAuftragsordnerById(AuftragId? auftragsordnerId);

        IEnumerable<IAuftragLike> GetAlleAuftragsordner();

        void StoreHandauftraege(IEnumerable<IHandauftrag> objectlist);

        /// <summary>
        /// Manual orders are keyed by a Guid, unlike orders and folders, which take AuftragId
        /// values.
        /// </summary>
        IHandauftrag CreateOrGetHandauftrag(Guid uuid, int vaterId, string bezeichnung, Handauftragsstatus handauftragsstatus, bool istUebertragen);

        IHandauftrag GetHandauftragByUuid(Guid? uuid);

        IEnumerable<IHandauftrag> GetHandauftraege();

        int DeleteHandauftraegeUebertragen();
    }
}
