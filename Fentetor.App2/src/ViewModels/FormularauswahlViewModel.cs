using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

namespace Fentetor.App2.ViewModels
{
	/// <summary>
	/// Lists the HTML forms stored as resource files and manages the selected form and the saved
	/// drafts. DatenNeuLaden reloads the form list and selects the form automatically when exactly
	/// one exists. Drafts load only through LadeZwischenstaende, so Zwischenstaende stays null
	/// until it is called. Deleting a draft reloads the whole draft list. The order tree view model
	/// can take the order from the current time booking.
	/// </summary>
	public class FormularauswahlViewModel : INotifyPropertyChanged
	{
		private readonly IAuftragLeistungProvider _auftragLeistungProvider;
		private readonly IDatabaseService _database;

		private IRessourcendatei _gewaehltesFormular;

		public IReadOnlyCollection<IRessourcendatei> Formulare;

		public event PropertyChangedEventHandler PropertyChanged;

		private ObservableCollection<IFormularzwischenstand> _zwischenstaende;

		public AuftragsBaumViewModel AuftragsBaumViewModel { get; set; }

		public IRessourcendatei GewaehltesFormular
		{
			get => _gewaehltesFormular;
			set
			{
				// Setting null always raises notifications. A non-null value raises them only when
				// it differs from the current one by Equals. Both properties are raised because
				// the label text depends on the selection.
				if (value == null || !value.Equals(_gewaehltesFormular))
				{
					_gewaehltesFormular = value;
					OnPropertyChanged(nameof(GewaehltesFormular));
					OnPropertyChanged(nameof(GewaehltesFormularText));
				}
			}
		}

		public string GewaehltesFormularText
		{
			// Shows the "please choose" label while no form is selected.
			get => _gewaehltesFormular == null ? AppResourcesCommon.LabelBitteWaehlen : _gewaehltesFormular.Titel;
		}

		public ObservableCollection<IFormularzwischenstand> Zwischenstaende
		{
			get => _zwischenstaende;
			set
			{
				_zwischenstaende = value;
				OnPropertyChanged(nameof(Zwischenstaende));
			}
		}

		public FormularauswahlViewModel(IAuftragLeistungProvider auftragLeistungProvider, IDatabaseService database, AuftragsBaumViewModel auftragsBaumViewModel)
		{
			_auftragLeistungProvider = auftragLeistungProvider;
			_database = database;
			AuftragsBaumViewModel = auftragsBaumViewModel;

			DatenNeuLaden();
		}

		public void DeleteZwischenstand(IFormularzwischenstand zwischenstand)
		{
			_database.DeleteFormularzwischenstand(zwischenstand.Id);
			LadeZwischenstaende();
		}

		/// <summary>
		/// Lädt die Daten neu
		/// </summary>
		public void DatenNeuLaden()
		{
			LadeFormularliste();
			PruefeAutomatischeAuswahl();
		}

		/// <summary>
		/// Lädt die Zwischenstände neu, da die Anzahl geändert werden kann
		/// </summary>
		public void LadeZwischenstaende()
		{
			// Replaces the whole collection rather than editing it, so the setter's change
			// notification updates the binding.
			Zwischenstaende = new ObservableCollection<IFormularzwischenstand>(_database.GetAlleFormularzwischenstaende());
		}

		/// <summary>
		/// Lädt die Formularliste neu
		/// </summary>
		private void LadeFormularliste()
		{
			// Only resources of type text/html with a non-blank title count as forms, sorted by
			// title.
			Formulare =
				new ReadOnlyCollection<IRessourcendatei>(
					_database.GetRessourcendateien(d => d.Dateityp == "text/html" && !string.IsNullOrWhiteSpace(d.Titel))
						.OrderBy(d => d.Titel).ToList());
		}

		private void PruefeAutomatischeAuswahl()
		{
			// With exactly one form it is selected at once. With zero or several forms the current
			// selection is left unchanged.
			if (Formulare.Count == 1)
			{
				GewaehltesFormular = Formulare.ElementAt(0);
			}
		}

		public void KopiereVonZeitbuchung()
		{
			// Does nothing when the time booking has no order.
			if(_auftragLeistungProvider.ZeitbuchungAuftrag != null)
			{
				AuftragsBaumViewModel.GewaehlterAuftrag = _auftragLeistungProvider.ZeitbuchungAuftrag;

			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
