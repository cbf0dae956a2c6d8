/*
 * Holds an integer Id and a Bezeichnung set through the constructor and exposes them under three
 * interfaces; GetMitarbeiter always yields an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Abteilung : IRessourcengruppe, IEntity<int>, IAbteilung
	{
		public int Id { get; set; }

		public string Bezeichnung { get; set; }

		public IEnumerable<IMitarbeiter> GetMitarbeiter()
		{
			return Enumerable.Empty<IMitarbeiter>();
		}

		public Abteilung(int id, string bezeichnung)
		{
			Id = id;
			Bezeichnung = bezeichnung;
		}
	}
}
