using Fentetor.BusinessLayer.Domainmodel;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Fehlzeiten in der Datenbank.
    /// </summary>
    public interface IFehlzeitRepository
    {
        IReadOnlyCollection<IFehlzeit> GetAlleFehlzeiten();
    }
}
