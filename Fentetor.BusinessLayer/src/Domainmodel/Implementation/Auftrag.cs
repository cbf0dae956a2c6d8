/*
 * Order data holder with ids, texts, an optional date range and customer data; ToString renders
 * only Id, VaterId, BezeichnungGeraet, Bezeichnung and Nummer, leaving out Beschreibung, the dates
 * and Kundendaten.
 */
using NodaTime;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Auftrag : IAuftragLike, IEntity<int>
	{
		public int Id { get; set; }
		public int VaterId { get; set; }
		public string BezeichnungGeraet { get; set; }
		public string Beschreibung { get; set; }
		public string Nummer { get; set; }
		public LocalDate? Beginn { get; set; }
		public LocalDate? Ende { get; set; }
		public IKundendaten Kundendaten { get; set; }

		public string Bezeichnung { get; set; }

		public override string ToString()
		{
			return string.Format(
				"Id={0}, VaterId={1}, BezeichnungGeraet={2}, Bezeichnung={3}, Nummer={4}",
				Id,
				VaterId,
				BezeichnungGeraet,
				Bezeichnung,
				Nummer
			);
		}
	}
}
