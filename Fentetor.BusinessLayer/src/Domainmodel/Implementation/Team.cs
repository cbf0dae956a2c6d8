/*
 * Groups team members and team bookings under a team and a time booking group. GetTeamdetails
 * reads the last time booking of the last team booking to build a Teamdetails snapshot, so call it
 * only once both collections are set and non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Team : ITeam
    {
		public Team(Guid id, Guid zeitbuchungsgruppeId, IEnumerable<IMitarbeiter> teammitglieder, IEnumerable<ITeambuchung> teambuchungen)
		{
			Id = id;
			ZeitbuchungsgruppeId = zeitbuchungsgruppeId;
			Teammitglieder = teammitglieder;
			Teambuchungen = teambuchungen;
		}

		/// <summary>
		/// Leaves Teammitglieder and Teambuchungen null, so GetTeamdetails cannot be
		/// used until they are set.
		/// </summary>
		public Team(Guid id, Guid zeitbuchungsgruppeId)
		{
			Id = id;
			ZeitbuchungsgruppeId = zeitbuchungsgruppeId;
		}

		public IEnumerable<IMitarbeiter> Teammitglieder { get; set; }

		public IEnumerable<ITeambuchung> Teambuchungen { get; set; }

		public Guid Id { get; set; }

		/// <summary>
		/// Read-only after construction, unlike Id.
		/// </summary>
		public Guid ZeitbuchungsgruppeId { get; }

		public override string ToString()
        {
			var idstr = string.Format("Id={0}, ZeitbuchungsgruppeId={1}, ", Id, ZeitbuchungsgruppeId);
			// Teammitglieder is counted with a null check, like Teambuchungen.
			var tmstr = string.Format("Teammitglieder.Count()={0}, ", Teammitglieder?.Count());
			var tbstr = string.Format("Teambuchungen?.Count()={0}", Teambuchungen?.Count());

			return idstr + tmstr + tbstr;
		}

        /// <summary>
        /// Last() follows enumeration order, not time, and throws InvalidOperationException when
        /// either sequence is empty. A null HandauftragsId selects the Auftrag constructor and any
        /// other value selects the Handauftrag one, so the id not chosen stays null in the result.
        /// </summary>
        public Teamdetails GetTeamdetails()
        {
			var zeitbuchung = Teambuchungen.Last().Zeitbuchungen.Last();

			if (zeitbuchung.HandauftragsId == null)
			{
				// ToList copies the members into a new list, so reassigning or changing the source
				// sequence after this call does not change the list.
				return new Teamdetails(Id, zeitbuchung.AuftragsId, zeitbuchung.LeistungsId, Teammitglieder.ToList());
			}
			else
            {
				return new Teamdetails(Id, zeitbuchung.HandauftragsId, zeitbuchung.LeistungsId, Teammitglieder.ToList());
            }
		}
    }
}
