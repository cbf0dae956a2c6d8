/*
 * Groups one author's time bookings for one date, both directly and through teams, keyed by Guid.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IZeitbuchungsgruppe
    {
        Guid Id { get; set; }

        LocalDate Datum { get; }

        RessourceId ErfasserId { get; }

        IEnumerable<ITeam> Teams { get; set; }

        IEnumerable<IZeitbuchung> Zeitbuchungen { get; set; }
    }
}
