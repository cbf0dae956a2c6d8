/*
 * Plain address record made of public string parts and an optional Geokoordinate, with one check
 * that reports whether the parts are too sparse to use.
 */
using Fentetor.Utils.Containers;
using Fentetor.BusinessLayer.Domainmodel.Writable;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Adresse : IAdresse
	{
		public string Strasse { get; set; }
		public string Hausnummer { get; set; }
		public string Postleitzahl { get; set; }
		public string Ort { get; set; }
		public string Land { get; set; }
		public string Laendercode { get; set; }
		public Maybe<IGeokoordinate> Geokoordinate { get; set; }

		/// <summary>
		/// Invalid only when Strasse and Ort are both blank and Land or Laendercode is blank too;
		/// an address with no street or town but with both Land and Laendercode filled still counts
		/// as valid. Hausnummer, Postleitzahl and Geokoordinate play no part.
		/// </summary>
		public bool IstUngueltig()
		{
			var istOhneAdresse = string.IsNullOrWhiteSpace(Strasse) && string.IsNullOrWhiteSpace(Ort);
			var istOhneOrt = string.IsNullOrWhiteSpace(Ort) && (string.IsNullOrWhiteSpace(Land) || string.IsNullOrWhiteSpace(Laendercode));

			return istOhneAdresse && istOhneOrt;
		}
	}
}
