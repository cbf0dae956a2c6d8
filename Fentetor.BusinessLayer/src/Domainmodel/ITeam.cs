/*
 * A team keyed by Guid within one time-booking group, with members and team bookings;
 * GetTeamdetails returns a Teamdetails object from the Implementation namespace.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ITeam
    {
        Guid Id { get; set; }

        Guid ZeitbuchungsgruppeId { get; }

        IEnumerable<IMitarbeiter> Teammitglieder { get; set; }

        IEnumerable<ITeambuchung> Teambuchungen { get; set; }

        Implementation.Teamdetails GetTeamdetails();
    }
}
