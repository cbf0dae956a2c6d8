/*
 * Contract for resource files: created or fetched from timestamp, name, type and title, read with
 * a predicate, stored in batches, and deleted only all at once, since no delete by id is declared.
 */
using Fentetor.BusinessLayer.Domainmodel;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Ressourcendateien in der Datenbank.
    /// </summary>
    public interface IRessourcendateiRepository
    {
        IRessourcendatei CreateOrGetRessourcendatei(Instant zeitstempel, string dateiname, string dateityp, string titel);

        IEnumerable<IRessourcendatei> GetRessourcendateien(Func<IRessourcendatei, bool> predicate);

        void DeleteAllRessourcendateien();

        void StoreRessourcendateien(IEnumerable<IRessourcendatei> objectlist);
    }
}
