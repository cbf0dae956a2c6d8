/*
 * Notification address that can point at a user, an employee or a distribution list, each kept as
 * an optional Id plus the loaded object, together with its substitutes.
 */
using System.Collections.Generic;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Benachrichtigungsadresse : IBenachrichtigungsadresse, IEntity<int>
	{
		public int Id { get; set; }
		public Id<IBenutzer>? BenutzerId { get; set; }
		public Id<IMitarbeiter>? MitarbeiterId { get; set; }
		public Id<IVerteilerliste>? VerteilerlisteId { get; set; }
		public IBenutzer Benutzer { get; set; }
		public IMitarbeiter Mitarbeiter { get; set; }
		public IVerteilerliste Verteilerliste { get; set; }
		public IEnumerable<IBenachrichtigungsstellvertretung> Stellvertretungen { get; set; }

		/// <summary>
		/// Picks the name by precedence: Benutzer, then Mitarbeiter, then Verteilerliste. Only the
		/// objects are checked, not the Ids, so an address with all three objects null throws
		/// NullReferenceException on the last line.
		/// </summary>
		public string Bezeichung
		{
			get
			{
				if (Benutzer != null)
				{
					return Benutzer.VollerName;
				}

				if (Mitarbeiter != null)
				{
					return Mitarbeiter.VollerName;
				}

				return Verteilerliste.Bezeichnung;
			}
		}

		public Benachrichtigungsadresse(int id, Id<IBenutzer>? benutzerId, IBenutzer benutzer, Id<IMitarbeiter>? mitarbeiterId, IMitarbeiter mitarbeiter, Id<IVerteilerliste>? verteilerlisteId, IVerteilerliste verteilerliste, IEnumerable<IBenachrichtigungsstellvertretung> stellvertretungen)
		{
			Id = id;
			BenutzerId = benutzerId;
			MitarbeiterId = mitarbeiterId;
			VerteilerlisteId = verteilerlisteId;
			Benutzer = benutzer;
			Mitarbeiter = mitarbeiter;
			Verteilerliste = verteilerliste;
			Stellvertretungen = stellvertretungen;
		}
	}
}
