/*
 * Holds one material line for display and selection: quantity with unit, prices, discount,
 * timestamp and a selected flag. Setters of Menge and Mengeneinheit also raise a change for the
 * combined MengeEinheit text. HatVerkaufspreis also raises a change for PreisColumnLength, which
 * shows or hides the price column. GesamtPreis is computed on every read and raises no change of
 * its own.
 */
namespace Fentetor.App2.ViewModels
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	using Fentetor.Apps.Common.ViewModels;
	using Fentetor.BusinessLayer.Domainmodel;
	using NodaTime;
	using Xamarin.Forms;

	public class
	MaterialAuswahlViewModel
		: INotifyPropertyChanged
	{
		private string _mengeneinheit;
		private bool _hatVerkaufspreis;
		private bool _ausgewaehlt;
		private decimal? _menge;

		public Guid Id { get; set; }
		public Guid? HandauftragsId { get; set;  }
		public string Materialbezeichnung { get; set;  }
		public string Artikelnummer { get; set;  }

		public string Mengeneinheit
		{
			get => _mengeneinheit;
			set
			{
				_mengeneinheit = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(MengeEinheit));
			}
		}

		public decimal? Menge { get => _menge;
			set
			{
				_menge = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(MengeEinheit));
			}
		}

		/// <summary>
		/// A null Menge gives only the leading space and the unit.
		/// </summary>
		public string MengeEinheit
		{
			get { return $"{Menge} {Mengeneinheit}"; }
		}


		public decimal? Einzelpreis { get; set;  }
		public decimal? Verkaufspreis { get; set;  }
		public decimal? RabattInProzent { get; set; }

		public Instant LetzteAenderungInstant { get; set;  }

		/// <summary>
		/// Converts the stored instant to local wall-clock time in the device's default time zone,
		/// returned with an unspecified DateTimeKind.
		/// </summary>
		public DateTime Zeitstempel
		{
			get
			{
				var zoned = new ZonedDateTime(
					LetzteAenderungInstant,
					DateTimeZoneProviders.Tzdb.GetSystemDefault());

				return zoned.LocalDateTime.ToDateTimeUnspecified();
			}
		}

		public double? GesamtPreis { get => GesamtpreisBerechnen(); }
		public bool HatRabattInProzent { get; set; }

		public bool HatVerkaufspreis
		{
			get => _hatVerkaufspreis;
			set
			{
				_hatVerkaufspreis = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(PreisColumnLength));
			}
		}

		public GridLength PreisColumnLength => HatVerkaufspreis ? GridLength.Star : new GridLength(0.0);

		public bool Ausgewaehlt
		{
			get => _ausgewaehlt;
			set
			{
				_ausgewaehlt = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Without both Menge and Einzelpreis the result stays null, and the discount step leaves
		/// it null too. Example: Menge 3 and Einzelpreis 4.99 give 14.97, and RabattInProzent 10
		/// then multiplies by 0.9 to give about 13.473. The result is not rounded again after the
		/// discount.
		/// </summary>
		public double? GesamtpreisBerechnen()
		{
			double? summe = null;

			if (Menge.HasValue)
			{
				if (Einzelpreis.HasValue)
				{
					summe = (double) Math.Round(Menge.Value * Einzelpreis.Value, 2);
				}
			}

			if (RabattInProzent.HasValue)
			{
				// A discount of zero or less leaves the sum unchanged.
				if (RabattInProzent.Value > 0)
				{
					var faktor = (double) (1 - RabattInProzent.Value / 100);

					summe *= faktor;
				}
			}

			return summe;
		}


		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
