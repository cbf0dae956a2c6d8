/*
 * Read-only contract for services: all at once, one by nullable LeistungId, or a bool from
 * CheckLeistungen.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Leistungen in der Datenbank.
    /// </summary>
    public interface ILeistungRepository
    {
        IEnumerable<ILeistung> GetAlleLeistungen();

        ILeistung GetLeistung(LeistungId? id);

        bool CheckLeistungen();
    }
}
