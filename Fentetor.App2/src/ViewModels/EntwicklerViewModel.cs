/*
 * Provides a developer menu of test commands that toggle SQLite tracing, create or close crew
 * bookings, store and show random group and selection data, generate bulk time bookings, clear the
 * employee table and, on Android, copy the app's data folder. The constructor pairs each label
 * with a command in Entwicklerfunktionen for the view to show. The commands share the database
 * service, configuration, logger and one Random instance. Random orders, services and employees
 * are drawn from the full database tables by the private helpers at the end.
 */
using Fentetor.Apps.Common.Logging;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
	public class EntwicklerViewModel
	{
		private readonly App _app;
		private readonly IDatabaseService _database;
		private readonly AppKonfig _konfig;
		private readonly Logger _logger;
		private readonly Random _rnd;

		public IEnumerable<Tuple<string, ICommand>> Entwicklerfunktionen { get; }

		public EntwicklerViewModel(App app, IDatabaseService database, AppKonfig konfig, Logger logger)
		{
			_app = app;
			_database = database;
			_konfig = konfig;
			_logger = logger;
			_rnd = new Random();

			// Each entry pairs a button label with its command, and the list keeps this order.
			Entwicklerfunktionen = new List<Tuple<string, ICommand>>
			{
				Tuple.Create("SQLite-Tracing an", (ICommand) new Command(TracingAnCommand)),
				Tuple.Create("SQLite-Tracing aus", (ICommand) new Command(TracingAusCommand)),
				Tuple.Create("Einstempeln mit Kolonne", (ICommand) new Command(EinstempelnCommand)),
				Tuple.Create("Feierabend mit Kolonne", (ICommand) new Command(FeierabendCommand)),
				Tuple.Create("Gruppenmitglieder speichern", (ICommand) new Command(GruppenmitgliederSpeichernCommand)),
				Tuple.Create("Gruppenmitglieder anzeigen", (ICommand) new Command(GruppenmitgliederAnzeigenCommand)),
				Tuple.Create("Letzte MA-Auswahl speichern", (ICommand) new Command(MitarbeiterauswahlSpeichernCommand)),
				Tuple.Create("Letzte MA-Auswahl anzeigen", (ICommand) new Command(MitarbeiterauswahlAnzeigenCommand)),
				Tuple.Create("Zeitbuchungen erzeugen", (ICommand) new Command(ZeitdatenErzeugenCommand)),
				Tuple.Create("Mitarbeitertabelle leeren", (ICommand) new Command(MitarbeitertabelleLeeren))
			};

			if (Device.RuntimePlatform == Device.Android)
			{
				// Append returns a new sequence, so the property is reassigned to add the
				// Android-only entry at the end.
				Entwicklerfunktionen = Entwicklerfunktionen.Append(Tuple.Create("Appdaten kopieren", (ICommand) new Command(AppdatenKopierenCommand)));
			}
		}

		private async void MitarbeitertabelleLeeren()
		{
			// Asks the user first, and only a "ja" answer runs the deletion.
			if (await _app.ShowAlert("Achtung", "Sicher, dass der Inhalt der Mitarbeitertabelle bis auf einen Mitarbeiter gelöscht werden soll?", "ja", "nein"))
			{
				_database.EntwicklungsfunktionMitarbeiterTabelleLeeren();
			}
		}

		private async void AppdatenKopierenCommand()
		{
			// Stops when storage permission is not granted.
			if (await CleanUpFunctions.CheckStoragePermissionAsync(_app, AppResources.DebugdatenSpeichernZugriff) != PermissionStatus.Granted)
			{
				return;
			}

			var localDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			var fileAccess = DependencyService.Get<Fentetor.Apps.Common.Interfaces.IFileAccess>();
			var destPath = Path.Combine(fileAccess.GetMedienverzeichnis(), "appdata");

			// Removes an earlier copy first, so the copy target starts empty.
			if (fileAccess.DirExists(destPath))
			{
				fileAccess.DeleteDir(destPath, true);
			}

			// The log and the database connection are closed before the copy, and the connection
			// stays closed afterwards, which is why the user is told to restart the app.
			_logger.CloseLog();
			_database.CloseConnection();
			fileAccess.DirectoryCopy(localDataFolder, Path.Combine(fileAccess.GetMedienverzeichnis(), "appdata"), true);
			await _app.ShowAlert("Neustart", "Die App muss neu gestartet werden, damit die Datenbankverbindung wieder aufgebaut werden kann");
		}

		private void TracingAnCommand()
		{
			_database.EnableTracing();
		}

		private void TracingAusCommand()
		{
			_database.DisableTracing();
		}

		private void EinstempelnCommand()
		{
			// Clocks a crew in only when no team booking is open, using a random order and service
			// and the current group leader's members as the crew.
			var zeitbuchungService = new ZeitbuchungService(_database, _konfig, _logger);
			var offeneTeambuchungen = zeitbuchungService.GetOffeneTeambuchungen();
			if (offeneTeambuchungen.Count != 0)
			{
				return;
			}

			var now = Fentetor.BusinessLayer.Functions.CommonFunctions.GetNow();
			var auftragId = GetAuftragsIdZufall();
			var leistungsId = GetLeistungsIdZufall();
			var teamIds = MitarbeiterService
				.GetGruppenfuehrer(_database, _konfig)
				?.Gruppenmitglieder
				.Select(tm => new RessourceId(tm.Id));
			// Without a group leader there is no crew, and nothing is created.
			if (teamIds == null)
			{
				return;
			}
			var team = zeitbuchungService.CreateAndStoreTeam(teamIds);
			zeitbuchungService.TeambuchungAnlegen(now, (AuftragId)auftragId, null, (LeistungId)leistungsId, team, new NichtErfassteGeoposition(), false, false);
		}

		private void FeierabendCommand()
		{
			var zeitbuchungService = new ZeitbuchungService(_database, _konfig, _logger);
			// Closes only the first open team booking, at the current time, and does nothing when
			// none is open.
			var teamBuchung = zeitbuchungService.GetOffeneTeambuchungen().FirstOrDefault();
			if (teamBuchung == null)
			{
				return;
			}

			var now = Fentetor.BusinessLayer.Functions.CommonFunctions.GetNow();
			zeitbuchungService.TeambuchungAbschliessen(teamBuchung, now, "Erzeugt von Testfunktion FeierabendCommand", new NichtErfassteGeoposition(), false, true, false, 0);
		}

		private void GruppenmitgliederSpeichernCommand()
		{
			// Picks a random subset of all employees. For example, 10 employees give a maximum of
			// 7, so between 0 and 6 are chosen. This subset is stored as the crew of the current
			// employee as group leader.
			var gruppenmitglieder = GetMitarbeiterZufall()
				.Select(ma => new RessourceId(ma.Id));
			var mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _database);
			var grubenmitgliederItem = new GruppenfuehrerMitarbeiterWebServiceItem
			{
				GruppenfuehrerId = mitarbeiterId.Value,
				MitarbeiterIds = gruppenmitglieder.Select(ri => ri.Value).ToListReadOnly()
			};
			_database.StoreMitarbeiterMitGruppenfuehrern(null, new List<GruppenfuehrerMitarbeiterWebServiceItem> { grubenmitgliederItem });
		}

		private async void GruppenmitgliederAnzeigenCommand()
		{
			var gruppenmitglieder = MitarbeiterService.GetGruppenfuehrer(_database, _konfig)?.Gruppenmitglieder;
			var anzeigeText = $"Gruppenmitglieder:{Environment.NewLine}{(gruppenmitglieder != null ? string.Join(", ", gruppenmitglieder.Select(g => g.Id)) : "Nada")}";
			await _app.ShowAlert("Top-Info", anzeigeText);
		}

		private void MitarbeiterauswahlSpeichernCommand()
		{
			// Stores a random subset of the group members, or of all employees, as the last
			// employee selection.
			var ressourcenIds = GetLetzteAuswahlZufall()
				.Select(ma => new RessourceId(ma.Id));
			MitarbeiterService.SpeichereLetzteMitarbeiterauswahl(ressourcenIds, _database, _konfig);
		}

		private async void MitarbeiterauswahlAnzeigenCommand()
		{
			var letzteMitarbeiterauswahl = MitarbeiterService.GetLetzteMitarbeiterauswahl(_database, _konfig);
			// Shows the stored selection's ids separated by commas.
			var anzeigeText = $"GetLetzteMitarbeiterauswahl():{Environment.NewLine}{string.Join(", ", letzteMitarbeiterauswahl.Select(ri => ri.Value))}";
			await _app.ShowAlert("Top-Info", anzeigeText);
		}

		/// <summary>
		/// Creates bookings for each of the last 40 days, 20 per day, so the counter ends at 800.
		/// </summary>
		private async void ZeitdatenErzeugenCommand()
		{
			var zeitbuchungService = new ZeitbuchungService(_database, _konfig, _logger); ;
			var today = DateTime.Now;
			var auftragId = GetAuftragsIdZufall();
			var leistungsId = GetLeistungsIdZufall();
			// The service is loaded once, so its meal-allowance setting decides the flag on every
			// day's closing booking, whatever services are drawn later.
			var leistung = _database.GetLeistung((LeistungId)leistungsId);
			int counter = 0;

			for (int i = 40; i > 0; i--)
			{
				// Each day starts at 08:00 local time, going from 40 days ago up to yesterday.
				var localDateTime = new NodaTime.LocalDateTime(today.AddDays(-i).Year, today.AddDays(-i).Month, today.AddDays(-i).Day, 8, 0);
				var dateTimeZone = NodaTime.DateTimeZoneProviders.Tzdb.GetSystemDefault();
				// The offset is the system zone's at that time.
				var tagesstartBeginnMitUTCOffset = dateTimeZone.AtLeniently(localDateTime);

				// Each booking starts where the previous one moved the clock. After booking it, a
				// new order and service are drawn and the time moves forward by 1 to 19 minutes,
				// because the upper bound of Next is exclusive.
				for (int j = 0; j < 20; j++)
				{
					zeitbuchungService.ZeitBuchen(tagesstartBeginnMitUTCOffset, auftragId, null, leistungsId, "Test", new NichtErfassteGeoposition(), false, false, 0);
					auftragId = GetAuftragsIdZufall();
					leistungsId = GetLeistungsIdZufall();
					var dauerMinuten = _rnd.Next(1, 20);
					tagesstartBeginnMitUTCOffset = tagesstartBeginnMitUTCOffset.Plus(NodaTime.Duration.FromMinutes(dauerMinuten));
					counter++;
				}

				// The day's closing booking comes after 20 steps, so it falls between 08:20 and
				// 14:20.
				zeitbuchungService.FeierabendBuchen(tagesstartBeginnMitUTCOffset, "Feierabend", new NichtErfassteGeoposition(), false, leistung.Verpflegungsmehraufwand == Fentetor.BusinessLayer.Domainmodel.Enums.EVerpflegungsmehraufwand.AusserHaus, 0);
			}

			// Clears the cached time data view models so the new bookings can show.
			_app.ZeitdatenViewModel.ClearZeitdatenViewModels();
			await _app.ShowAlert("Zeitbuchungen angelegt", $"Es wurden {counter} Zeitbuchungen angelegt");
		}

		private IReadOnlyCollection<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter> GetMitarbeiterZufall()
		{
			var alleMitarbeiter = _database.GetAlleMitarbeiter().ToList();
			// The cap is 75 percent of the count, truncated by the cast.
			return GetMitarbeiterZufallAusListe(alleMitarbeiter, (int)(alleMitarbeiter.Count * 0.75));
		}

		private IReadOnlyCollection<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter> GetLetzteAuswahlZufall()
		{
			// Without a group leader the selection is drawn from all employees, as on the crew's selection page.
			var letztenAuswahl = MitarbeiterService.GetGruppenfuehrer(_database, _konfig)?.Gruppenmitglieder ?? _database.GetAlleMitarbeiter();
			// Passing the full count as the cap allows up to count minus one employees.
			return GetMitarbeiterZufallAusListe(letztenAuswahl, letztenAuswahl.Count);
		}

		private IReadOnlyCollection<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter> GetMitarbeiterZufallAusListe(IReadOnlyCollection<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter> alleMitarbeiter, int maximal)
		{
			// Next(maximal) returns 0 up to maximal minus 1, and 0 when maximal is 0, so the list
			// may be empty.
			var anzahl = _rnd.Next(maximal);
			var listToReturn = new List<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter>(anzahl);

			// Draws random positions and skips employees already taken until the target count is
			// reached. The count is kept below the list size so enough distinct entries remain.
			while (listToReturn.Count < anzahl)
			{
				var random = _rnd.Next(alleMitarbeiter.Count);
				var mitarbeiter = alleMitarbeiter.ElementAt(random);
				if (!listToReturn.Contains(mitarbeiter))
				{
					listToReturn.Add(mitarbeiter);
				}
			}

			return new System.Collections.ObjectModel.ReadOnlyCollection<Fentetor.BusinessLayer.Domainmodel.IMitarbeiter>(listToReturn);
		}

		private int GetAuftragsIdZufall()
		{
			// Requires at least one order, because the random index is taken from the list's
			// count.
			var auftraege = _database.GetAlleAuftraege().ToList();
			var random = _rnd.Next(auftraege.Count);
			return auftraege[random].Id;
		}

		private int GetLeistungsIdZufall()
		{
			// Requires at least one service in the table, in the same way as for orders.
			var leistungen = _database.GetAlleLeistungen().ToList();
			var random = _rnd.Next(leistungen.Count);
			return leistungen[random].Id;
		}
	}
}
