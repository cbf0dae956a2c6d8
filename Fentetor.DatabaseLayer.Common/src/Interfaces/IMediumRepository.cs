/*
 * Contract for media records tied to an order or manual order, optionally to a form, and to a
 * service; they are read with a predicate, stored in batches and deleted by int ids with an int
 * result.
 */
using Fentetor.BusinessLayer.Domainmodel;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Medien (Fotos) in der Datenbank.
    /// </summary>
    public interface IMediumRepository
    {
        IMedium CreateOrGetMedium(string dateipfad, string mimetype, string typ, ZonedDateTime zeitstempel, int? auftragsId, Guid? handauftragsId, int erfasserId, Guid? formularId, int leistungsId, string bemerkung, bool istUebertragen);

        IEnumerable<IMedium> GetMedien(Func<IMedium, bool> predicate);

        void StoreMedien(IEnumerable<IMedium> objectlist);

        int DeleteMedien(IEnumerable<int> idList);
    }
}
