/*
 * Extends Mitarbeiter with a read-only collection of the group's members, set once in the
 * constructor.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System.Collections.Generic;
	using NodaTime;
	using Fentetor.BusinessLayer.Domainmodel;
	using Fentetor.BusinessLayer.Domainmodel.Enums;
	using Fentetor.BusinessLayer.Domainmodel.Identities;
	using Fentetor.BusinessLayer.Domainmodel.Writable;
	using Fentetor.BusinessLayer.Domainmodel.Extensions;

	internal class Gruppenfuehrer : Mitarbeiter, IGruppenfuehrer
	{
		public IReadOnlyCollection<IMitarbeiter> Gruppenmitglieder
		{
			get;
		}

		/// <summary>
		/// Every argument except gruppenmitglieder goes unchanged to the Mitarbeiter constructor.
		/// The member collection is stored as given.
		/// </summary>
		public Gruppenfuehrer(int id, string personalnummer, string anrede, string vorname, string nachname, string qualifikation, int? webAppId, int? app2Id, int? formId, IReadOnlyCollection<IMitarbeiter> gruppenmitglieder, string kuerzel)
			: base(id, personalnummer, anrede, vorname, nachname, qualifikation, webAppId, app2Id, formId, kuerzel)
		{
			this.Gruppenmitglieder = gruppenmitglieder;
		}
	}
}
