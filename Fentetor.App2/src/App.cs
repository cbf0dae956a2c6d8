/*
 * Sets up and runs the app's lifetime: it opens and migrates the SQLite database, creates the
 * logger and styles, and picks the first page from the current app state. Every view model is
 * created lazily through a property and then cached in a field. The data-transfer view model's
 * completion event reloads whichever models already exist, and the app lifecycle callbacks start
 * transfer checks and cleanup. Navigation, popups and alerts are routed through
 * ThreadingFunctions.RunOnMainThread. If startup fails, a page built in code is shown instead,
 * with a button for sending log files.
 */
using Fentetor.Apps.Common.Logging;
using NodaTime;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Fentetor.Apps.Common;
using Fentetor.App2.Functions;
using Fentetor.App2.Models.Exceptions;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels;
using Fentetor.App2.ViewModels.SubModels;
using Fentetor.App2.Helper;
using Fentetor.App2.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;

namespace Fentetor.App2
{
    public partial class App : Application, IApp, IAlertHandler
    {
        /// <summary>
        /// Set from the database consistency check in the constructor, then recomputed by
        /// SetzeAppzustand each time the main page is chosen, so the constructor value is quickly
        /// replaced.
        /// </summary>
        public Appzustand Zustand { get; private set; }
        /// <summary>
        /// True only when the group leader has more than one group member. It decides which booking
        /// view model the form and order selection models receive.
        /// </summary>
        public bool HatKolonne { get; private set; }

        /// <summary>
        /// Client name registered with the logger at start and resume, and deregistered on sleep or
        /// after a fatal startup error.
        /// </summary>
        private const string LoggerClientId = "MainApp";
        /// <summary>
        /// OnResume starts a transfer check only if the app slept longer than this.
        /// </summary>
        private readonly Duration _minimalIntervallFuerPruefeUebertragung = Duration.FromMinutes(5);

        /// <summary>
        /// Static and assigned once in the constructor. Every lazy view model property and
        /// HatStammdaten read it, so it must be set before any of them is touched.
        /// </summary>
        private static IDatabaseService _database;
        private static Logger _logger;
        /// <summary>
        /// Taken in OnSleep and compared in OnResume. Until the first sleep it holds the default
        /// Instant.
        /// </summary>
        private Instant _sleepZeitstempel;
        private AppKonfig _konfig;
        private DatenuebertragungViewModel _datenuebertragungViewModel;
        private AuftragsBaumViewModel _auftragsBaumViewModel;
        private AuftragLeistungAuswahlViewModel _auftragLeistungAuswahlViewModel;
        private LeistungListViewModel _leistungListViewModel;
        private HandauftragViewModel _handauftragViewModel;
        private MaterialbuchungenListViewModel _materialbuchungenViewModel;
        private FormularauswahlViewModel _formularauswahlViewModel;
        private FormularViewModel _formularViewModel;
        private FotoViewModel _fotoViewModel;
        private ZeitdatenViewModel _zeitdatenViewModel;
        private UrlaubViewModel _urlaubViewModel;
        private EinstellungenViewModel _einstellungenViewModel;
        private EinstellungenListViewModel _einstellungenListViewModel;
        private InfoViewModel _infoViewModel;
        private EntwicklerViewModel _entwicklerViewModel;
        private ZeitbuchungViewModel _zeitbuchungViewModel;
        private KolonneZeitbuchungViewModel _kolonneZeitbuchungViewModel;
        private KolonneMitarbeiterAuswahlViewModel _mitarbeiterAuswahlViewModel;
        private SaldolisteViewModel _saldolisteViewModel;
        public TerminlisteViewModel _terminlisteViewModel;
        public UebernachtungsbuchungViewModel _uebernachtungsbuchungViewModel;
        /// <summary>
        /// Timestamps taken during construction; their differences are written to the start log
        /// entry.
        /// </summary>
        public DateTime TimeFirstStart;
        public DateTime TimeLogInitDone;
        public DateTime TimeDbInitDone;
        public DateTime TimeMainPageDone;
        /// <summary>
        /// Set when the employee device id is missing at startup, so that OnStart skips its
        /// transfer check once.
        /// </summary>
        private bool _mitarbeiterIdNichtGefunden;

#pragma warning disable CS0108 // "hides inherited member; missing new keyword" ist falsch.
        /// <summary>
        /// Each property below builds its view model on first access and reuses that instance
        /// afterwards. DatenNeuLaden therefore reaches only models that have already been created.
        /// </summary>
        public AppKonfig Konfig => _konfig ?? (_konfig = new AppKonfig(_database, _logger));
        /// <summary>
        /// The error handler passed here is how transfer failures reach the UI; see
        /// DatenuebertragungErrorHandler.
        /// </summary>
        public DatenuebertragungViewModel DatenuebertragungViewModel => _datenuebertragungViewModel ?? (_datenuebertragungViewModel = new DatenuebertragungViewModel(this, DatenuebertragungErrorHandler, _logger));
        public AuftragsBaumViewModel AuftragsBaumViewModel => _auftragsBaumViewModel ?? (_auftragsBaumViewModel = new AuftragsBaumViewModel(this, _database, Konfig, _logger));
        /// <summary>
        /// The booking model is chosen from HatKolonne when this is first read. A later change of
        /// HatKolonne in SetzeKolonne does not swap the cached instance.
        /// </summary>
        public AuftragLeistungAuswahlViewModel AuftragLeistungAuswahlViewModel => _auftragLeistungAuswahlViewModel ?? (_auftragLeistungAuswahlViewModel = new AuftragLeistungAuswahlViewModel(
            AuftragsBaumViewModel,
            LeistungListViewModel,
            HatKolonne ? KolonneZeitbuchungViewModel : ZeitbuchungViewModel,
            Konfig));
        public LeistungListViewModel LeistungListViewModel => _leistungListViewModel ?? (_leistungListViewModel = new LeistungListViewModel(_database, _logger, this));
        public HandauftragViewModel HandauftragViewModel => _handauftragViewModel ?? (_handauftragViewModel = new HandauftragViewModel(this, _database, _logger));
        /// <summary>
        /// The employee id is resolved once, at creation, and its nullable Value is passed to the
        /// model.
        /// </summary>
        public MaterialbuchungenListViewModel MaterialbuchungenViewModel => _materialbuchungenViewModel ?? (_materialbuchungenViewModel = new MaterialbuchungenListViewModel(
            MitarbeiterService.GetMitarbeiterId(_konfig, _database).Value, 
            _database, 
            _konfig, 
            this,
            _logger));
        /// <summary>
        /// Like AuftragLeistungAuswahlViewModel, this model keeps whichever booking model
        /// HatKolonne selected on first access.
        /// </summary>
        public FormularauswahlViewModel FormularauswahlViewModel => _formularauswahlViewModel ?? (_formularauswahlViewModel = new FormularauswahlViewModel(
            HatKolonne ? KolonneZeitbuchungViewModel : ZeitbuchungViewModel, 
            _database,
            AuftragsBaumViewModel));
        public FormularViewModel FormularViewModel => _formularViewModel ?? (_formularViewModel = new FormularViewModel(this, DatenuebertragungViewModel, _database, Konfig, _logger));
        public FotoViewModel FotoViewModel => _fotoViewModel ?? (_fotoViewModel = new FotoViewModel(this, AuftragLeistungAuswahlViewModel, _database, Konfig, _logger));
        public ZeitdatenViewModel ZeitdatenViewModel => _zeitdatenViewModel ?? (_zeitdatenViewModel = new ZeitdatenViewModel(this, _database, Konfig, _logger, new ZeitbuchungService(_database, Konfig, _logger)));
        public UrlaubViewModel UrlaubViewModel => _urlaubViewModel ?? (_urlaubViewModel = new UrlaubViewModel(this, DatenuebertragungViewModel, _database, Konfig, _logger));
        public EinstellungenViewModel EinstellungenViewModel => _einstellungenViewModel ?? (_einstellungenViewModel = new EinstellungenViewModel(this, _database, Konfig, _logger, new EinstellungenEditService(_database, Konfig, _logger)));
        public EinstellungenListViewModel EinstellungenListViewModel => _einstellungenListViewModel ?? (_einstellungenListViewModel = new EinstellungenListViewModel(_database, _logger));
        public InfoViewModel InfoViewModel => _infoViewModel ?? (_infoViewModel = new InfoViewModel(this, _database, Konfig, _logger));
        public EntwicklerViewModel EntwicklerViewModel => _entwicklerViewModel ?? (_entwicklerViewModel = new EntwicklerViewModel(this, _database, Konfig, _logger));
        public ZeitbuchungViewModel ZeitbuchungViewModel => _zeitbuchungViewModel ?? (_zeitbuchungViewModel = new ZeitbuchungViewModel(this, new ZeitbuchungService(_database, Konfig, _logger), AuftragsBaumViewModel, LeistungListViewModel, DatenuebertragungViewModel, _database, Konfig, _logger));
        /// <summary>
        /// Gets the employee selection model through its own lazy property, so both share one
        /// instance.
        /// </summary>
        public KolonneZeitbuchungViewModel KolonneZeitbuchungViewModel => _kolonneZeitbuchungViewModel ?? (_kolonneZeitbuchungViewModel = new KolonneZeitbuchungViewModel(this, this.MitarbeiterAuswahlViewModel, DatenuebertragungViewModel, _database, Konfig, _logger));
        public KolonneMitarbeiterAuswahlViewModel MitarbeiterAuswahlViewModel => _mitarbeiterAuswahlViewModel ?? (_mitarbeiterAuswahlViewModel = new KolonneMitarbeiterAuswahlViewModel(_database, Konfig));
        public SaldolisteViewModel SaldolisteViewModel => _saldolisteViewModel ?? (_saldolisteViewModel = new SaldolisteViewModel(_database, _konfig));
        public TerminlisteViewModel TerminlisteViewModel => _terminlisteViewModel ?? (_terminlisteViewModel = new TerminlisteViewModel(ZeitbuchungViewModel, _database, _konfig, _logger, this));
        public UebernachtungsbuchungViewModel UebernachtungsbuchungViewModel => _uebernachtungsbuchungViewModel ?? (_uebernachtungsbuchungViewModel = new UebernachtungsbuchungViewModel(_database, _konfig, this));
#pragma warning restore CS0108

        /// <summary>
        /// Startup order matters: culture first, then logger, then database, styles, group mode and
        /// main page. Any failure ends on an error page instead of throwing out of the constructor.
        /// </summary>
        public App()
        {
            // Start of the timing chain. For example, if the logger is ready after 40 ms and the
            // database after 300 ms, the log reports 40 ms for Culture+Logger and 260 ms for DB.
            TimeFirstStart = DateTime.Now;
            bool fatalerFehler = false;

            // zu Beginn die Landes- und Sprachkennung setzen, sonst gibts
            // Probleme mit Uhrzeiten und Datumsdarstellungen, die in der
            // Zeitbuchung zwischengespeichert werden und dem Planner
            if (Device.RuntimePlatform != Device.UWP)
            {
                // UWP is skipped. Elsewhere the device culture is applied both to the resources
                // and to the platform locale before any dates or times are formatted.
                var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                AppResources.Culture = ci;
                DependencyService.Get<ILocalize>().SetLocale(ci);
            }

            // Log level is fixed to Debug. The logger is created before the database so that
            // opening and migrating it can already log.
            _logger = new Logger(this, DependencyService.Get<IPlatformLogger>(), "FentetorApp2Logs") { LogLevel = ELogLevel.Debug };
            _logger.RegisterClient(LoggerClientId);
            TimeLogInitDone = DateTime.Now;

            // Xamarin's DependencyService returns null when no platform implementation is
            // registered; that case leads to the error page in the else branch.
            ISQLite sqlite = DependencyService.Get<ISQLite>();
            if (sqlite != null)
            {
                try
                {
                    // Casts to the concrete Database because SchemaUpdate and PruefeKonsistenz are
                    // called on it below.
                    Database database = (Database)sqlite.OpenDatabase(_logger);

                    // Datenbank (und Konsistenz) ist sichergestellt
                    _database = database;
                    // The schema is migrated before the consistency check so the check runs
                    // against the current schema. An unknown update raises
                    // UnknownSchemaUpdateException, caught below.
                    database.SchemaUpdate();

                    bool konsistent = database.PruefeKonsistenz();
                    // Inconsistent data counts as missing master data. SetzeMainPageIntern will
                    // reassess this shortly afterwards.
                    Zustand = konsistent ? Appzustand.Leerlauf : Appzustand.KeineStammdaten;
                    TimeDbInitDone = DateTime.Now;

                    // Styles setzen
                    var controlStyles = ControlStyles.SetStyles();
                    // Both style sets are merged into one dictionary and assigned before the first
                    // page is built.
                    var fentetorStyles = FentetorStyle.SetStyles();
                    var allStyles = new ResourceDictionary() { MergedDictionaries = { controlStyles, fentetorStyles } };
                    // Replaces any resources the application had before.
                    this.Resources = allStyles;

                    // HatKolonne must be settled before the main page and any view model that
                    // reads it are created.
                    SetzeKolonne();
                    // A missing device id for the employee can surface during these steps and
                    // lands in the second catch.
                    SetzeMainPageIntern();

                    // Subscribed only after the main page exists, because the handler calls
                    // LadeMenue on it.
                    DatenuebertragungViewModel.AppDataTransfer += AppDataTransfer;

                    TimeMainPageDone = DateTime.Now;
                    // The version is read from the assembly that contains InfoViewModel.
                    string version = typeof(InfoViewModel).GetTypeInfo().Assembly.GetName().Version.ToString();
                    _logger.Info(GetType(), $"App-Start V{version} {this.TimeFirstStart}; {(int)(TimeLogInitDone - TimeFirstStart).TotalMilliseconds} ms für " +
                        $"Culture+Logger, {(int)(TimeDbInitDone - TimeLogInitDone).TotalMilliseconds} ms für " +
                        $"DB, {(int)(TimeMainPageDone - TimeDbInitDone).TotalMilliseconds} ms für " +
                        $"MainNavigationPage");
                }
                catch(UnknownSchemaUpdateException ex) 
                {
                    // Marks the start as failed so the logger client is deregistered at the end of
                    // the constructor.
                    fatalerFehler = true;
                    this.SetzeFehlerPage(AppResourcesCommon.FatalerFehlerExceptionUnbekanntesSchemaupdate);
                    _logger.Error(this.GetType(), $"{AppResourcesCommon.FatalerFehlerExceptionUnbekanntesSchemaupdate}: {ex}: {ex.StackTrace}");
                }
                catch (MitarbeiterGeraeteIdNichtInDatenbankException)
                {
                    // Wenn die Appdaten eingerichtet wurden mit einem Mandanten und dann mit einem anderen
                    // weitergemacht wird, ist die GeraeteId nicht korrekt. Um die Meldungen bei der Datenübertragung
                    // "Einrichtungsdaten wurden nicht korrekt übertragen" > "Die Einrichtungsdaten sind noch nicht
                    // vollständig an die Komm-App übertragen worden." zu vermeiden, müssen wir die Datenübertragung
                    // stoppen (EventListener deregistrieren) und einen entsprechenden Hinweis anzeigen.
                    DatenuebertragungViewModel.AppDataTransfer -= AppDataTransfer;
                    // Not treated as fatal: the logger client stays registered, and the error page
                    // offers a data transfer whose success is judged by
                    // MitarbeiterIdVorhandenCheck.
                    _mitarbeiterIdNichtGefunden = true;
                    var page = new FehlerPageMitDatenuebertragungsoption()
                    {
                        BindingContext = new FehlerPageMitDatenuebertragungViewModel(AppResources.FehlerMitarbeiterNichtGefunden, DatenuebertragungViewModel,
                            delegate { return MitarbeiterIdVorhandenCheck(); }, this)
                    };

                    // Removing the handler is harmless even if the exception came before it was
                    // subscribed, because removing an unsubscribed delegate does nothing in C#.
                    MainPage = page;
                }
                catch (Exception ex)
                {
                    // Any other failure while opening the database or building the page. The page
                    // shows only the exception type name; the log gets the full exception text.
                    fatalerFehler = true;
                    this.SetzeFehlerPage(string.Format(AppResourcesCommon.FatalerFehlerExceptionDbOderPage, ex.GetType().Name));
                    _logger.Error(GetType(), string.Format(AppResourcesCommon.FatalerFehlerExceptionDbOderPage, ex));
                }
            }
            else
            {
                // No database service at all; the app cannot continue.
                fatalerFehler = true;
                this.SetzeFehlerPage(AppResourcesCommon.FatalerFehlerKeinDatenbankservice);
                _logger.Error(GetType(), AppResourcesCommon.FatalerFehlerKeinDatenbankservice);
            }

            // Only fatal paths deregister. Normal and missing-employee starts keep the client
            // registered for OnStart.
            if (fatalerFehler)
                _logger.DeregisterClient(LoggerClientId);
        }

        /// <summary>
        /// Passed to the error page as its success check. It returns false only for the missing
        /// device id exception; any other exception propagates to the caller.
        /// </summary>
        private bool MitarbeiterIdVorhandenCheck()
        {
            try
            {
                // Only the throw matters here; the returned id is discarded.
                MitarbeiterService.GetMitarbeiterId(_konfig, _database);
            }
            catch (MitarbeiterGeraeteIdNichtInDatenbankException ex)
            {
                _logger.Error(GetType(), $"Auch nach einem Stammdatenabgleich ist der Mitarbeiter (GeräteId: {ex.GeraeteId}) nicht in der Mitarbeitertabelle zu finden");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Credentials are checked before master data. Without credentials the state is
        /// KeineZugangsdaten, even when master data exists.
        /// </summary>
        public void SetzeAppzustand()
        {
            if (Fentetor.Apps.Common.Helper.EinstellungenHelper.HatZugangsdaten(this.Konfig) == false)
            {
                Zustand = Appzustand.KeineZugangsdaten;
                return;
            }

            if (this.HatStammdaten() == false)
            {
                Zustand = Appzustand.KeineStammdaten;
                return;
            }

            Zustand = Appzustand.Leerlauf;
        }
        
        /// <summary>
        /// Wird nur von der FehlerPage aus aufgerufen!
        /// </summary>
        public void SetzeAppNachFehlerPage()
        {
            // Nur wenn die Appdaten eingerichtet wurden mit einem Mandanten und dann mit einem anderen
            // weitergemacht wird (dann ist die GeraeteId nicht korrekt und man kommt bei der Ersteinrichtung
            // nicht weiter, oder man richtet sich unzulässigerweise ein zweites Mal ein) müssen wir den
            // Eventhandler für die Datenübertragung neu registrieren und die Daten neu laden.
            DatenNeuLaden();
            // Subscribed after DatenNeuLaden.
            DatenuebertragungViewModel.AppDataTransfer += AppDataTransfer;

            // Group mode is recomputed from the freshly loaded master data before the page is
            // chosen.
            SetzeKolonne();
            SetzeMainPageIntern();
        }

        /// <summary>
        /// Prüft, ob in der Mitarbeiter-Tabelle mindestens ein Datensatz ist.
        /// </summary>
        /// <returns>true, wenn Daten vorhanden sind</returns>
        public bool HatStammdaten()
        {
            // Relies on _database being set; if the database failed to open in the constructor, it
            // is not.
            return _database.CheckMitarbeiter();
        }

        /// <summary>
        /// Prüft, ob es sich um einen Kolonnenbetrieb handelt (mehr als ein Mitarbeiter der Gruppe) und setzt entsprechend
        /// den Wert.
        /// </summary>
        private void SetzeKolonne()
        {
            // Without master data HatKolonne keeps its previous value, which is false on a fresh
            // start.
            if (!this.HatStammdaten()) return;
            IGruppenfuehrer gruppenMitglied = MitarbeiterService.GetGruppenfuehrer(_database, this.Konfig);
            // A null group leader counts as one member, so the result is false. Two members give 2
            // > 1, so the result is true.
            this.HatKolonne = (gruppenMitglied?.Gruppenmitglieder.Count ?? 1) > 1;
        }

        public async Task SetzeMainPageAsync()
        {
            // Lets callers off the UI thread switch pages.
            await ThreadingFunctions.RunOnMainThread(SetzeMainPageIntern);
        }

        public async Task SetzeMainPageNachHandauftragAnlegen()
        {
            await ThreadingFunctions.RunOnMainThread( delegate
            {
                // Bypasses SetzeAppzustand and always shows the navigation page, passing true to
                // its constructor.
                MainPage = new MainNavigationPage(this, _database, Konfig, _logger, true);
            });
        }

        /// <summary>
        /// Must run on the UI thread because it assigns MainPage; SetzeMainPageAsync wraps it for
        /// other callers.
        /// </summary>
        private void SetzeMainPageIntern()
        {
            // Refreshes Zustand first so the switch below decides on current settings and data.
            this.SetzeAppzustand();

            _logger.Info(this.GetType(), $"SetzeMainPage() {Zustand}");

            switch (Zustand)
            {
                case Appzustand.KeineZugangsdaten:
                    OeffneEinstellungen(true);
                    break;

                case Appzustand.KeineStammdaten:
                    MainPage = new DatenuebertragungPage(this, DatenuebertragungViewModel, _logger);
                    break;

                case Appzustand.Leerlauf:
                // Unknown states fall through to the normal navigation page.
                default:
                    MainPage = new MainNavigationPage(this, _database, this.Konfig, _logger);
                    break;
            }
        }

        public void OeffneEinstellungen(bool nurZugangsdaten)
        {
            // With true, the settings page is shown restricted to credentials; that is how the
            // KeineZugangsdaten state is handled.
            MainPage = new EinstellungenSystemPage(this, EinstellungenViewModel, Konfig, _logger, nurZugangsdaten);
        }

        public async Task OeffnePageAsync(ContentPage page)
        {
            await ThreadingFunctions.RunOnMainThread(async delegate
            {
                // Pushes only when MainPage is a MainNavigationPage whose Detail is a
                // NavigationPage. Otherwise the chain yields null and the page is silently not
                // opened.
                Task pushTask = ((this.MainPage as MainNavigationPage)?.Detail as NavigationPage)?.Navigation.PushAsync(page);
                if (pushTask != null) await pushTask;
            });
        }

        public async Task SchliesseAktuellePageAsync(bool modal)
        {
            await ThreadingFunctions.RunOnMainThread(async delegate
            {
                // Same condition as OeffnePageAsync. On other pages nothing is popped.
                NavigationPage np = (this.MainPage as MainNavigationPage)?.Detail as NavigationPage;

                if(np != null)
                {
                    // modal chooses between the modal stack and the normal navigation stack.
                    var pageTask = modal ? np.Navigation.PopModalAsync() : np.Navigation.PopAsync();
                    if (pageTask != null) await pageTask;
                }
            });
        }

        /// <summary>
        /// Reagiert auf Events des DatenuebertragungService.
        /// Wenn ein Durchlauf abgeschlossen ist wird die Appanzeige aktualisiert.
        /// </summary>
        private void AppDataTransfer(object sender, AppDataTransferEventArgs e)
        {
            // Intermediate progress events are ignored; only a finished run refreshes the app.
            if(!e.Fertig)
            {
                return;
            }

            _logger.Debug(GetType(), "AppDataTransfer(): ViewModels werden aktualisiert");

            try
            {
                // Configuration is reloaded first so that the menu and view models below read the
                // new values.
                this.Konfig.Laden();
                (this.MainPage as MainNavigationPage)?.LadeMenue();
                this.DatenNeuLaden();
                // Group mode may change after new master data arrives. Cached booking models keep
                // the choice they were built with.
                this.SetzeKolonne();
            }
            catch (Exception ex)
            {
                // Errors here are logged only, so a failed refresh does not break the transfer
                // that raised the event.
                _logger.Error(GetType(), $"Exception beim Aktualisieren der ViewModels: {ex}: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Cached Daten verwerfen, falls doch noch unübertragene Buchungen vorhanden sind
        /// (Auf keinen Fall die Datensätze selbst ändern oder löschen, dann müssen Status für die Datenübertragung
        /// ggf. geändert/nachgezogen werden)
        /// </summary>
        public void DatenNeuLaden()
        {
            // Uses the backing fields with null checks so models never built stay unbuilt. The
            // Handauftrag, Formular, Zeitdaten, Urlaub, Entwickler and Zeitbuchung models are not
            // reloaded here.
            this.DatenuebertragungDatenNeuLaden();
            this._auftragsBaumViewModel?.DatenNeuLaden();
            this._leistungListViewModel?.DatenNeuLaden();
            this._einstellungenViewModel?.DatenNeuLaden();
            this._einstellungenListViewModel?.DatenNeuLaden();
            this._formularauswahlViewModel?.DatenNeuLaden();
            this._fotoViewModel?.DatenNeuLaden();
            this._mitarbeiterAuswahlViewModel?.DatenNeuLaden();
            this._infoViewModel?.DatenNeuLaden();
            this._kolonneZeitbuchungViewModel?.DatenNeuLaden();
            this._saldolisteViewModel?.DatenNeuLaden();
            this._terminlisteViewModel?.DatenNeuLaden();
            this._uebernachtungsbuchungViewModel?.DatenNeuLaden();
            this._materialbuchungenViewModel?.DatenNeuLaden();
        }

        /// <summary>
        /// Nur die View der Datenübertragung aktualisieren (der Status)
        /// </summary>
        public void DatenuebertragungDatenNeuLaden()
        {
            // Null-safe so that it can run before the transfer model exists.
            _datenuebertragungViewModel?.DatenNeuLaden();
        }

        /// <summary>
        /// Übergibt Fehlermeldungen an die Oberfläche
        /// </summary>
        /// <param name="ex">Die aufgetretene Exception</param>
        private void DatenuebertragungErrorHandler(Exception ex)
        {
            // Turns the exception into user text, optional log detail, a hint/error flag and
            // whether the credentials settings should open.
            DatenuebertragungHelper.AnalysiereException(ex, out string fehlertext, out string loginfo, out bool nurHinweis, out bool oeffneEinstellungen);
            // Logged as a warning, with the extra detail appended after @@@ only when the analysis
            // supplied it.
            _logger.Warn(GetType(), (loginfo != null) ? $"{ex.GetType().Name}: {ex.Message} @@@ {loginfo}" : $"{ex.GetType().Name}: {ex.Message}");

            // In der Formulardatenübertragungsschleife wird außerhalb des UI-Threads aufgerufen
            // Also: wir benötigen den UI thread
            Device.BeginInvokeOnMainThread( async delegate
            {
                // Clears the transfer status text before the message box appears.
                _datenuebertragungViewModel.Status = "";
                // The title is a hint or an error depending on the analysis. The settings page
                // opens only after the alert is dismissed.
                await ShowAlertInternal(nurHinweis ? AppResourcesCommon.PopupHinweis : AppResourcesCommon.PopupFehler, fehlertext);

                if (oeffneEinstellungen)
                {
                    // Presumably a credentials problem; the page opens restricted to credentials,
                    // as in the KeineZugangsdaten state.
                    OeffneEinstellungen(true);
                }
            });
        }

        /// <summary>
        /// Built in code with style constants rather than from a XAML page.
        /// </summary>
        private void SetzeFehlerPage(string meldung)
        {
            // Log-Button auf der FehlerPage
            Button btnLogfiles = new Button()
            {
                FontSize = FentetorStyle.FontSizeKlein,
                Text = AppResourcesCommon.InfoButtonLogfiles
            };
            // The info view model is created lazily on the first click.
            btnLogfiles.Clicked += async delegate { await InfoViewModel.SendeLogfilesAsync(); };

            ContentPage page = new ContentPage
            {
                Title = AppResources.AppTitel,
                Content = new StackLayout
                {
                    Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, FentetorStyle.RandLabelDatenOben, FentetorStyle.AbstandGlobalRechts, FentetorStyle.RandLabelDatenUnten),
                    VerticalOptions = LayoutOptions.Center,
                    Children = {
                        new Label
                        {
                            // The first label shows the fixed bold preamble; the second shows the
                            // specific message passed in.
                            HorizontalTextAlignment = TextAlignment.Center,
                            FormattedText = new FormattedString
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        Text = AppResourcesCommon.FatalerFehlerVorspann,
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = FentetorStyle.FontSizeKlein
                                    },

                                }
                            }
                        },
                        new Label
                        {
                            Text = meldung,
                            FontSize = FentetorStyle.FontSizeKlein,
                            HorizontalTextAlignment = TextAlignment.Center
                        },
                        btnLogfiles
                    }
                }
            };
            // Replaces whatever page was current.
            MainPage = page;
        }

        /// <summary>
        /// Public entry points switch to the UI thread; the Internal variants assume they already
        /// run there.
        /// </summary>
        public async Task ShowAlert(string title, string message)
        {
            await ThreadingFunctions.RunOnMainThread(async delegate
            {
                await ShowAlertInternal(title, message);
            });
        }

        private async Task ShowAlertInternal(string title, string message)
        {
            // With no MainPage, the alert is skipped and the method returns immediately.
            Task t = this.MainPage?.DisplayAlert(title, message, AppResourcesCommon.PopupButtonOK);
            if (t != null) await t;
        }

        /// <summary>
        /// Returns true only when the accept button was chosen.
        /// </summary>
        public async Task<Boolean> ShowAlert(string title, string message, string buttonAccept, string buttonCancel)
        {
            return await ThreadingFunctions.RunOnMainThread(async delegate
            {
                return await ShowAlertInternal(title, message, buttonAccept, buttonCancel);
            });
        }

        private async Task<bool> ShowAlertInternal(string title, string message, string buttonAccept, string buttonCancel)
        {
            // With no MainPage this yields false, the same as cancel.
            Task<bool> t = this.MainPage?.DisplayAlert(title, message, buttonAccept, buttonCancel);
            // Short-circuit: the task is awaited only when it exists.
            return t != null && await t;
        }

        /// <summary>
        /// Errors during start are shown on the error page instead of crashing the app.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                // Elapsed time since the constructor started, in milliseconds.
                _logger.Info(GetType(), $"App.OnStart() {(int)(DateTime.Now - TimeFirstStart).TotalMilliseconds} ms nach FirstStart");
                if (this._mitarbeiterIdNichtGefunden)
                {
                    // The flag is consumed once, so a later start checks transfers normally.
                    this._mitarbeiterIdNichtGefunden = false;
                    // Datenübertragung muss hier nicht erneut angestoßen werden, sondern erst nach dem Stammdatenabgleich
                }
                else
                {
                    // The transfer check runs right after start, which is why cleanup waits before
                    // touching the database.
                    DatenuebertragungViewModel.PruefeUebertragung(EGrund.Appstart);
                }

                // Cleanup runs in the background and does not delay OnStart.
                StarteCleanUpTasks();
            }
            catch (Exception ex)
            {
                this.SetzeFehlerPage(string.Format(AppResourcesCommon.FatalerFehlerExceptionStart, ex.GetType().Name));
                _logger.Error(GetType(), string.Format(AppResourcesCommon.FatalerFehlerExceptionStart, ex));
            }
        }

        /// <summary>
        /// Alte Logfiles und Mediendateien werden hier gelöscht.
        /// Wir müssen einen neuen DB-Zugriff starten, weil die Datenübertragung schon direkt nach dem Start
        /// los geht. Um Kollisionen zu vermeiden 20 Sekunden warten.
        /// </summary>
        private void StarteCleanUpTasks()
        {
            // The async lambda makes this Task finish at its first await, so tmr does not track
            // the cleanup itself. Errors are caught inside the lambda.
            Task tmr = new Task(async () =>
            {
                try
                {
                    // 20000 ms, that is 20 seconds, before cleanup starts.
                    await Task.Delay(20000);

                    // Uses its own connection, disposed by using, instead of the shared _database.
                    // Configuration is read through this connection as well.
                    using (Database db = (Database)DependencyService.Get<ISQLite>().OpenDatabase(_logger))
                    {
                        AppKonfig konfig = new AppKonfig(db, _logger);

                        // Logfiles löschen
                        CleanUpFunctions.CleanUpLogs(konfig.Get<int>(Fentetor.Apps.Common.Konfiguration.Konfig.LogfileMaxAlter), _logger);

                        // Medien löschen
                        CleanUpFunctions.CleanUpMedien(konfig.Get<int>(Fentetor.Apps.Common.Konfiguration.Konfig.MedienMaxAlter), true, db, _logger);
                        
                        // Alte Zeitbuchungen löschen, sofern das in der Konfiguration aktiviert wurde.
                        CleanUpFunctions.CleanUpZeitbuchungen(konfig.Get<int>(Fentetor.Apps.Common.Konfiguration.Konfig.ZeitbuchungenMaxAlter), true, db, _logger);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure stops the remaining cleanup steps for this run and is only
                    // logged.
                    _logger.Error(this.GetType(), $"Exception in einer der CleanUpFunctions! {ex}: {ex.StackTrace}");
                }
            });

            // Starts the background task.
            tmr.Start();
        }
    
        /// <summary>
        /// Remembers when the app went to sleep and stops logging for this client until OnResume.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            // Compared against the current time on resume.
            _sleepZeitstempel = SystemClock.Instance.GetCurrentInstant();
            _logger.Info(GetType(), $"App.OnSleep()");
            // Paired with RegisterClient in OnResume.
            _logger.DeregisterClient(LoggerClientId);
        }

        /// <summary>
        /// The logger client is registered again before any logging.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Must come before the first Info call of the resumed session.
                _logger.RegisterClient(LoggerClientId);
                _logger.Info(GetType(), $"App.OnResume()");

                // nur Suchen wenn seit dem letzten Sleep min. fünf Minuten vergangen sind
                if (SystemClock.Instance.GetCurrentInstant() - _minimalIntervallFuerPruefeUebertragung > _sleepZeitstempel)
                {
                    // Example: after 4 minutes asleep, now minus 5 minutes lies before the sleep
                    // time, so nothing happens. After 6 minutes it lies after it, so the check
                    // runs.
                    DatenuebertragungViewModel.PruefeUebertragung(EGrund.Appresume);
                }
            }
            catch (Exception ex)
            {
                // Resume errors replace the current page with the error page.
                this.SetzeFehlerPage(string.Format(AppResourcesCommon.FatalerFehlerExceptionResume, ex.GetType().Name));
                _logger.Error(GetType(), string.Format(AppResourcesCommon.FatalerFehlerExceptionResume, ex));
            }
        }

        /// <summary>
        /// Uses the Rg.Plugins.Popup navigation extensions on MainPage's navigation, not the detail
        /// stack used by OeffnePageAsync. The popup opens without animation.
        /// </summary>
        public async Task OeffnePopupPageAsync(PopupPage popupPage)
        {
            await ThreadingFunctions.RunOnMainThread(async delegate 
            {
                await MainPage.Navigation.PushPopupAsync(popupPage, false);
            });
        }

        /// <summary>
        /// Removes the top popup page; animated controls the transition.
        /// </summary>
        public async Task PopPopupPageAsync(bool animated)
        {
            await ThreadingFunctions.RunOnMainThread(async delegate
            {
                await MainPage.Navigation.PopPopupAsync(animated);
            });
        }
    }
}
