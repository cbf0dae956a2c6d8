/*
 * Snapshot of a team's current order or manual order, Leistung and members. Each of the first two
 * constructors sets one of the two ids and leaves the other null.
 */
using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	public class Teamdetails
	{
		public Guid TeamId { get; set; }
		public AuftragId? AuftragsId { get; set; }
		public Guid? HandauftragsId { get; set; }
		public LeistungId LeistungsId { get; set; }
		public List<IMitarbeiter> Teammitglieder { get; set; }

		public Teamdetails(Guid teamId, AuftragId? auftragsId, LeistungId leistungsId, List<IMitarbeiter> teammitglieder)
        {
			TeamId = teamId;
			AuftragsId = auftragsId;
			LeistungsId = leistungsId;
			Teammitglieder = teammitglieder;
        }

		public Teamdetails(Guid teamId, Guid? handauftragsId, LeistungId leistungsId, List<IMitarbeiter> teammitglieder)
        {
			TeamId = teamId;
			HandauftragsId = handauftragsId;
			LeistungsId = leistungsId;
			Teammitglieder = teammitglieder;
		}

		/// <summary>
		/// Copies field by field but shares the same Teammitglieder list, so changes to its entries
		/// show in both objects.
		/// </summary>
		public Teamdetails(Teamdetails other)
        {
			TeamId = other.TeamId;
			AuftragsId = other.AuftragsId;
			HandauftragsId = other.HandauftragsId;
			LeistungsId = other.LeistungsId;
			Teammitglieder = other.Teammitglieder;
		}
	}
}
