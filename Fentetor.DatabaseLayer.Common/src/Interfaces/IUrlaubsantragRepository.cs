/*
 * Declares storage for leave requests as domain objects. Requests are stored singly or in bulk,
 * and CreateOrGetUrlaubsantrag builds or fetches one by its Guid. They are read through a
 * predicate or by an Instant of their last change, and deleted by Guid.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Urlaubsantraege in der Datenbank.
    /// </summary>
    public interface IUrlaubsantragRepository
    {
        void StoreUrlaubsantraege(IEnumerable<IUrlaubsantrag> objectlist);

        void StoreUrlaubsantrag(IUrlaubsantrag ua);

        IUrlaubsantrag CreateOrGetUrlaubsantrag(Guid uuid, EUrlaubsantragstatus antragstatus, RessourceId antragstellerId, LocalDate antragsdatum, string bemerkungAntragsteller, string bemerkungGenehmiger, string genehmigerVollerName, string vertretung, LocalDate vonDatum, LocalDate bisDatum, ETagesbewertung tagesbewertung, Instant letzterBearbeitungszeitpunkt);

        /// <summary>
        /// Takes the same arguments as the overload above except the Instant of the last edit.
        /// </summary>
        IUrlaubsantrag CreateOrGetUrlaubsantrag(Guid uuid, EUrlaubsantragstatus antragstatus, RessourceId antragstellerId, LocalDate antragsdatum, string bemerkungAntragsteller, string bemerkungGenehmiger, string genehmigerVollerName, string vertretung, LocalDate vonDatum, LocalDate bisDatum, ETagesbewertung tagesbewertung);

        /// <summary>
        /// The predicate is a Func delegate rather than an expression tree, so it can only run as
        /// .NET code over the requests and cannot be turned into a query.
        /// </summary>
        IEnumerable<IUrlaubsantrag> GetUrlaubsantraege(Func<IUrlaubsantrag, bool> predicate);

        IEnumerable<IUrlaubsantrag> GetUrlaubsantraegeGeaendertSeit(Instant neuerAls);

        int DeleteUrlaubsantraege(IEnumerable<Guid> guidList);
    }
}
