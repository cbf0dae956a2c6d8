/*
 * Row model for one person's presence entry: text fields, a status whose setter also picks the
 * display colour, and flags that say which fields hold something. The colour follows the status
 * only at the moment of assignment, so later changes to FehlzeitFarbe do not reach Farbe, and
 * Farbe can still be overwritten directly.
 */
using System.Drawing;
using Fentetor.BusinessLayer.WebServiceAccess.Items;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	public class Anwesenheit : IAnwesenheit
	{
		private AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum _anwesenheitsstatus;

		public int MitarbeiterId { get; set; }

		public string Name { get; set; }

		public string Zeitangabe { get; set; }

		public string Auftrag { get; set; }

		public string Leistung { get; set; }

		public Color Farbe { get; set; }

		public string Koordinate { get; set; }

		public AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum Anwesenheitsstatus
		{
			get
			{
				return _anwesenheitsstatus;
			}
			// FehlzeitFarbe is read here, so it must be set before the status; otherwise a
			// Fehlzeit entry gets whatever it holds then, Color.Empty by default. An enum value
			// outside the five cases throws NotImplementedException after the field has already
			// been stored, leaving Farbe unchanged.
			set
			{
				_anwesenheitsstatus = value;
				Color color;
				switch (value)
				{
					case AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Anwesend:
						color = Color.Green;
						break;
					case AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Pause:
						color = Color.Yellow;
						break;
					case AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Abwesend:
						color = Color.Red;
						break;
					case AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Fehlzeit:
						color = FehlzeitFarbe;
						break;
					case AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Undefiniert:
						color = Color.Gray;
						break;
					default:
						throw new System.NotImplementedException();
				}
				Farbe = color;
			}
		}

		/// <summary>
		/// Active when Koordinate is not the empty string and the status is neither Undefiniert nor
		/// Fehlzeit.
		/// </summary>
		public bool KoordinateAktiv
		{
			get
			{
				return Koordinate != "" && Anwesenheitsstatus != AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Undefiniert && Anwesenheitsstatus != AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum.Fehlzeit;
			}
		}

		public bool UhrzeitAktiv
		{
			get
			{
				return !FehlzeitAktiv;
			}
		}

		/// <summary>
		/// This check and the ones for Auftrag and FehlzeitBz compare only with "", so null text
		/// counts as present.
		/// </summary>
		public bool LeistungAktiv
		{
			get
			{
				return this.Leistung != "";
			}
		}

		public bool AuftragAktiv
		{
			get
			{
				return this.Auftrag != "";
			}
		}

		public bool FehlzeitAktiv
		{
			get
			{
				return FehlzeitBz != "";
			}
		}

		public string FehlzeitBz { get; set; }

		public System.Drawing.Color FehlzeitFarbe { get; set; }
	}
}
