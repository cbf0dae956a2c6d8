/*
 * Turns one appointment, and optionally its linked order, into display strings for an info page,
 * and offers commands that open the order info page or the time booking page for that order. The
 * constructor first resets every display property, then builds an order view model if an order was
 * passed, and stores the services. Last, it calls Laden, which fills the properties from the
 * appointment and from lookups in TerminService. The properties are only set during construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
	public partial class TerminInfoViewModel
	{
		readonly ITermin _termin;
		readonly TerminService _terminService;
		private readonly ZeitbuchungViewModel _zeitbuchungViewModel;
		readonly IApp _app;
		private readonly AppKonfig _konfig;
		readonly Logger _log;

		public string Betreff { get; set; }
		public string Beschreibung { get; set; }
		public string Uhrzeit { get; set; }
		public string Datum { get; set; }
		public string Ersteller { get; set; }
		public string Verantwortlicher { get; set; }
		public string Ressourcen { get; set; }
		public string Terminart { get; set; }
		public Color ArtFarbe { get; set; }
		public string TerminOrt { get; set; }
		public string AuftragsBezeichnung { get; set; }
		public AuftragsinfoViewModel TerminAuftragInfo { get; set; }

		/// <summary>
		/// A new Command is built each time this property is read.
		/// </summary>
		public ICommand GoToAuftragInfo =>
			new Command(async () => await GoToAuftragInfoPage());

		public ICommand ZeitbuchungCommand =>
			new Command(async () => await OeffenBuchungPageAsync());

		private async Task OeffenBuchungPageAsync()
		{
			// Without a linked order nothing happens; otherwise the order id is preselected in the
			// shared time booking view model before the booking page opens.
			if (TerminAuftragInfo != null)
			{
				var auftragsNr = TerminAuftragInfo.AuftragsId;
				_zeitbuchungViewModel.AuftragsbaumViewModel.SetzeGewaehltenAuftrag(auftragsNr, null, true);
				var page = new ZeitbuchungPage(_zeitbuchungViewModel, false, _app, _konfig, _log);
				await _app.OeffnePageAsync(page);
			}
		}
		private async Task GoToAuftragInfoPage()
		{
			var page = new AuftragsinfoPage(TerminAuftragInfo);
			await _app.OeffnePageAsync(page);
		}


		/// <summary>
		/// The suppression covers the constructor's calls to Leeren and Laden.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public TerminInfoViewModel((ITermin termin, Maybe<IAuftragLike> auftrag) termin, TerminService terminService, ZeitbuchungViewModel zeitbuchungViewModel, IApp app, IDatabaseService db, Logger log, AppKonfig konfig)
		{
			// Leeren must run before TerminAuftragInfo is assigned, or it would reset the order
			// view model to null; Laden runs last because it needs _terminService and
			// TerminAuftragInfo.
			Leeren();
			_termin = termin.termin;
			if (termin.auftrag.IsDefined())
			{
				var auftragsinfoViewModel = new AuftragsinfoViewModel(app, db, log);
				var id = termin.auftrag.UnsafeGet().Id;
				auftragsinfoViewModel.LadeAuftragsdaten(id);
				TerminAuftragInfo = auftragsinfoViewModel;
			}
			_terminService = terminService;
			_zeitbuchungViewModel = zeitbuchungViewModel;
			_app = app;
			_konfig = konfig;
			_log = log;

			Laden();
		}

		void Laden()
		{
			Betreff = _termin.Betreff;
			Beschreibung = _termin.Beschreibung;

			Datum = _termin.Von.ToDateTimeUnspecified()
					.ToString("d", CultureInfo.CurrentCulture);

			// All-day appointments show a resource text instead of times; otherwise Von and Bis
			// are joined in the short time pattern, e.g. 9:00 and 10:30 give "09:00 - 10:30" in a
			// 24-hour culture.
			if (_termin.GanzerTag)
				Uhrzeit = AppResources.UrlaubsantragGanzerTag;
			else
				Uhrzeit = string.Format("{0} - {1}"
					, _termin.Von.ToDateTimeUnspecified().ToString("t", CultureInfo.CurrentCulture)
					, _termin.Bis.ToDateTimeUnspecified().ToString("t", CultureInfo.CurrentCulture));

			// With both names set, the result is "Nachname, Vorname", e.g. "B, A". With one name
			// set, only that name is used. With neither, Ersteller keeps the empty string from
			// Leeren.
			if (!string.IsNullOrEmpty(_termin.ErstellerVorname) && !string.IsNullOrEmpty(_termin.ErstellerNachname))
				Ersteller = $"{_termin.ErstellerNachname}, {_termin.ErstellerVorname}";
			else if (!string.IsNullOrEmpty(_termin.ErstellerVorname))
				Ersteller = _termin.ErstellerVorname;
			else if (!string.IsNullOrEmpty(_termin.ErstellerNachname))
				Ersteller = _termin.ErstellerNachname;

			var ressourcen = _terminService.GetTerminMitarbeiters(_termin.Ressources);

			if (ressourcen != null)
			{
				// Skips a second enumeration when the service already returned an array; names are
				// sorted and joined one per line.
				var mitarbeiters = ressourcen as IMitarbeiter[] ?? ressourcen.ToArray();
				Ressourcen = string.Join("\n", mitarbeiters.OrderBy(e => e.VollerName).Select(e => e.VollerName));
			}

			// Verantwortlicher stays empty when there is no id or the lookup returns null.
			if (_termin.VerantwortlicherId.IsSome())
			{
				var id = _termin.VerantwortlicherId.UnsafeGet();
				var verantwortliche = _terminService.GetTerminMitarbeiter(id);
				if (verantwortliche != null)
					Verantwortlicher = verantwortliche.VollerName;
			}

			// If Artliste has no entry with the appointment's TerminartId, the type stays empty
			// and the default colour is used.
			var art = _terminService.Artliste.FirstOrDefault(ta => ta.Id == _termin.TerminartId.Value);
			if (art != null)
			{
				Terminart = art.Bezeichnung;
				ArtFarbe = (Color)art.Farbe;
			}
			else
				ArtFarbe = Color.Default;

			// An empty or null Ort leaves TerminOrt at the empty string.
			if (!string.IsNullOrEmpty(_termin.Ort))
				TerminOrt = _termin.Ort;

			// The order name comes from the view model loaded in the constructor, so it stays
			// empty without a linked order.
			if(TerminAuftragInfo != null)
				AuftragsBezeichnung = TerminAuftragInfo.Bezeichnung;
		}

		private void Leeren()
		{
			Betreff = "";
			Beschreibung = "";
			Uhrzeit = "";
			Ersteller = "";
			Verantwortlicher = "";
			Ressourcen = "";
			Terminart = "";
			TerminOrt = "";
			AuftragsBezeichnung = "";
			TerminAuftragInfo = null;
		}
	}
}
