/*
 * Holds one overnight-stay booking for editing and for display in a list. Its start and end dates
 * are kept at least one night apart, and its status comes from whether it has been transmitted.
 * The two date setters adjust each other and refresh DatumText. Setting Uebertragen also raises
 * change notifications for the status text and icon.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
	public class UebernachtungsbuchungListItem : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		public Guid Uuid { get; set; }
		private LocalDate _datumVon;
		public LocalDate DatumVon
        {
			get => _datumVon;
			set
            {
				_datumVon = value;
				// Pushes the end date forward when it is not at least one day after the new start.
				// Example: setting the start to 10 March with the end on 10 March moves the end to
				// 11 March. The end setter then writes 10 March back to the start, and this stops
				// because the end is now far enough ahead.
				if (DatumBis < value.PlusDays(1))
                {
					DatumBis = value.PlusDays(1);
					OnPropertyChanged(nameof(DatumBis));
                }
				DatumText = _datumVon.ToString("d", null) + " - " + _datumBis.ToString("d", null);
				OnPropertyChanged(nameof(DatumText));
            }
        }

		private LocalDate _datumBis;
		public LocalDate DatumBis
		{
			get => _datumBis;
			set
			{
				_datumBis = value;
				// Mirrors the start setter: an end on or before the day after the start pulls the
				// start back to the day before the end. So an exact one-night span re-sets the
				// start to the same value.
				if (DatumVon >= value.PlusDays(-1))
				{
					DatumVon = value.PlusDays(-1);
					OnPropertyChanged(nameof(DatumVon));
				}
				DatumText = _datumVon.ToString("d", null) + " - " + _datumBis.ToString("d", null);
				OnPropertyChanged(nameof(DatumText));
			}
		}
		/// <summary>
		/// DatumText sends no change notification of its own; the date setters raise it after
		/// updating the text.
		/// </summary>
		public string DatumText { get; set; }
		public RessourceId RessourceId { get; set; }
		public AuftragId? AuftragsId { get; set; }
		public Guid? HandauftragsId { get; set; }
		public int UebernachtungsartId { get; set; }
		public string UebernachtungsartBez { get; set; }
		public int UebernachtungsartIndex { get; set; }
		public string Bemerkung { get; set; }
        public bool BemerkungAktiv { get => Bemerkung != null; }
        public EStatus Status { get; set; }
		public DateTime ZeitstempelUtc { get; set; }
		public string ZeitstempelZone { get; set; }

		private bool _uebertragen;
		public bool Uebertragen
		{
			get => _uebertragen;
			set
            {
				// Returning early on an unchanged value avoids redundant notifications for the
				// three dependent properties.
				if (_uebertragen == value)
					return;

				_uebertragen = value;
				OnPropertyChanged(nameof(Uebertragen));
				OnPropertyChanged(nameof(StatusString));
				OnPropertyChanged(nameof(StatusImage));
			}
		}

		public string StatusString
        {
			get => Uebertragen
				? Resources.AppResources.Uebertragen 
				: Resources.AppResources.NichtUebertragen;
        }
		public string StatusImage
		{
			get => Uebertragen
                ? "icon_gruen.png"
                : "icon_gelb.png";
		}

		public bool ArtenAktiv { get; set; }
        
        public UebernachtungsbuchungListItem(Guid uuid, LocalDate datum, RessourceId maId, AuftragId? auftragId, Guid? handauftragId, int artId, string bemerkung, EStatus status, string zeitstempelZone, 
            DateTime zeitstempelUtc, bool uebertragen, bool artenAktiv)
		{
            Uuid = uuid;

            // Only the start date is passed; with the end still at its default value, the start
            // setter moves the end to the following day, giving a one-night span.
            DatumVon = datum;

            RessourceId = maId;
            AuftragsId = auftragId;
            HandauftragsId = handauftragId;

            UebernachtungsartId = artId;

            Bemerkung = bemerkung;
            Status = status;
            ZeitstempelZone = zeitstempelZone;
            ZeitstempelUtc = zeitstempelUtc;
            Uebertragen = uebertragen;

            ArtenAktiv = artenAktiv;
        }

        
        /// <summary>
        /// Leaves both dates at their defaults and DatumText unset until a date is assigned.
        /// </summary>
        public UebernachtungsbuchungListItem() {}


        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
