/*
 * Drives the app through its pages as a user would, against a server at an address from the
 * environment, and checks appointments, attendance, settings and the info and developer pages.
 * Each UI fact opens an Umgebung, logs in and moves through pages with the helpers below. The
 * helpers run commands, taps and property changes through u.Host.Auf, wait on page changes with
 * u.Seite or u.WarteBis, and read the app's SQLite file directly to check what was stored.
 * u.Host.Meldungen collects the shown messages in order, so the facts check them by index. The
 * series rule is checked against a bare database in a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Fentetor.App2;
using Fentetor.App2.ModalPages;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.SQLite;
using Newtonsoft.Json.Linq;
using NodaTime;
using SQLite;
using Xamarin.Forms;
using Xunit;
using static Fentetor.BusinessLayer.WebServiceAccess.Items.AnwesenheitslisteWebServiceItem;

namespace Fentetor.Tests
{
    /// <summary>Appointments, attendance, user settings and info/support, against the server replacement.</summary>
    public class TerminAnwesenheitEinstellungenInfoTests
    {
        /// <summary>
        /// Base address of the server the app talks to, read once from FENTETOR_GATEWAY; Ausfall
        /// appends its test path to it.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("FENTETOR_GATEWAY");

        /// <summary>
        /// Switches the server's outage mode on or off, blocking on the request;
        /// EnsureSuccessStatusCode throws if the server refuses, so a fact fails at once rather
        /// than running with the wrong mode.
        /// </summary>
        private static void Ausfall(bool an) => new HttpClient().PostAsync(Server + "/test/ausfall?an=" + (an ? "true" : "false"), null).Result.EnsureSuccessStatusCode();

        /// <summary>
        /// Opens its own connection to the app's database file for each query and disposes it. It
        /// returns the first column of the first row as T and is also used to run an update, whose
        /// result is then ignored.
        /// </summary>
        private static T Db<T>(Umgebung u, string sql, params object[] werte)
        {
            using (var db = new SQLiteConnection(u.Datenbankdatei))
            {
                return db.ExecuteScalar<T>(sql, werte);
            }
        }


        /// <summary>
        /// The page on top of the navigation stack inside the main menu's detail; the casts throw
        /// unless the app already shows the main menu with a NavigationPage as detail.
        /// </summary>
        private static Page Oben(Umgebung u) => ((NavigationPage)((MainNavigationPage)u.Host.App.MainPage).Detail).CurrentPage;

        /// <summary>
        /// Runs the command through u.Host.Auf; the lambda returns true only because Auf takes a
        /// function with a result.
        /// </summary>
        private static void Tippe(Umgebung u, ICommand befehl, object parameter = null) => u.Host.Auf(() => { befehl.Execute(parameter); return true; });

        /// <summary>
        /// Activates the page's toolbar item; Single throws unless the page has exactly one.
        /// </summary>
        private static void Werkzeug(Umgebung u, Page seite) => u.Host.Auf(() => { ((IMenuItemController)seite.ToolbarItems.Single()).Activate(); return true; });

        /// <summary>Taps the view with a tap gesture that shows (or is) the label chosen.</summary>
        private static void Tippe(Umgebung u, Page seite, Func<Label, bool> label) => u.Host.Auf(() =>
        {
            // Takes the first view, in the order Nachfahren yields them, that has any gesture
            // recognizer and holds a matching label, so an outer tappable container wins over an
            // inner one.
            var ansicht = Umgebung.Nachfahren(seite).OfType<View>().First(v => v.GestureRecognizers.Any() && Umgebung.Nachfahren(v).OfType<Label>().Any(label));
            // First throws if the chosen view has no TapGestureRecognizer among its recognizers.
            ansicht.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(ansicht);
            return true;
        });

        /// <summary>
        /// The label must be a direct child of the same StackLayout as the switch, with text equal
        /// to the string given, and that layout must hold exactly one Switch.
        /// </summary>
        private static Switch Schalter(Page seite, string text) =>
            Umgebung.Nachfahren(seite).OfType<StackLayout>().First(s => s.Children.OfType<Label>().Any(l => l.Text == text)).Children.OfType<Switch>().Single();

        /// <summary>
        /// Device "105" is the user whose access data the info page shows; "101" is used where the
        /// crew functions must act on four employees.
        /// </summary>
        private static void Angemeldet(Umgebung u, string geraeteId = "105")
        {
            u.Anmelden(geraeteId);
            // Login finishes only when the main page becomes MainNavigationPage, so later Oben and
            // Menue calls see the main menu.
            u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü");
        }

        private static TerminlisteViewModel Terminliste(Umgebung u, DateTime tag)
        {
            u.Menue(EMenuId.Terminliste);
            var seite = u.Seite<TerminlistePage>();
            // The day is set through the page's date picker, not on the view model.
            u.Host.Auf(() => seite.FindByName<DatePicker>("DatePickerTermin").Date = tag);
            return (TerminlisteViewModel)seite.BindingContext;
        }

        private static string[] Betreffe(Umgebung u, TerminlisteViewModel vm) => u.Host.Auf(() => vm.TerminlisteItems.Select(t => t.Betreff).ToArray());

        /// <summary>Books service Montage on the order chosen, as the user's taps do; returns the booking's uuid, which the server holds.</summary>
        private static string Buchen(Umgebung u, ZeitbuchungViewModel zvm, int auftragId)
        {
            // Opens the service selection; the list page is then awaited before a service is
            // picked from it.
            Tippe(u, zvm.LeistungAuswahlViewModel.LeistungAuswaehlenCommand);
            var liste = u.Seite<Fentetor.Apps.Common.Views.LeistungListPage>();
            u.Host.Auf(() =>
            {
                var leistung = zvm.LeistungAuswahlViewModel.Leistungen.First(l => l.Bezeichnung == "Montage");
                // Stands in for a tap on the list row, with the page content as sender and the
                // service as the tapped item.
                liste.OnItemTapped(liste.Content, new ItemTappedEventArgs(null, leistung, 0));
                return true;
            });
            // Waits for the booking page to be back on top before booking on it.
            u.Seite<ZeitbuchungPage>();
            Tippe(u, zvm.ZeitBuchenCommand);
            // Waits until exactly one row for this order with service id 1 (Montage) is marked as
            // transferred, which shows the booking reached the server.
            u.WarteBis(() => Db<int>(u, "select count(*) from Zeitbuchung where AuftragsId = ? and LeistungsId = 1 and IstUebertragen", auftragId) == 1, "Buchung übertragen");
            // Selects by order only, so it expects at most one booking for that order in the
            // database.
            var uuid = Db<string>(u, "select Uuid from Zeitbuchung where AuftragsId = ?", auftragId);
            // The server must hold a booking with the same uuid, order and service, which ties the
            // local row to the server's copy.
            Assert.Contains(Umgebung.Gehalten()["zeitbuchungen"], z => (string)z["uuid"] == uuid && (int)z["auftragsId"] == auftragId && (int)z["leistungsId"] == 1);
            return uuid;
        }

        [Fact]
        public void TerminlisteZeigtTagUndSerieUndBuchtAufDenAuftragDesTermins()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                var vm = Terminliste(u, new DateTime(2026, 12, 15));
                // On 15 Dec 2026 only the weekly series falls on the day.
                Assert.Equal(new[] { "Wochenbesprechung" }, Betreffe(u, vm));
                // The info of a series shows the date tapped.
                Tippe(u, vm.InfoCommand, u.Host.Auf(() => vm.TerminlisteItems.Single()));
                var serie = u.Seite<TerminInfoPage>();
                Assert.Equal("15.12.2026", ((TerminInfoViewModel)serie.BindingContext).Datum);
                // Pops the info page and waits for the list to be on top again before the next
                // command.
                u.Host.Auf(() => serie.Navigation.PopAsync());
                u.Seite<TerminlistePage>();
                // Without skipping, each Plus moves one day: 16 Dec is empty and 17 Dec shows the
                // site inspection; with skipping on, one Plus from 15 Dec lands on 17 Dec.
                Tippe(u, vm.PlusCommand);
                Assert.Empty(Betreffe(u, vm));
                Tippe(u, vm.PlusCommand);
                Assert.Equal(new[] { "Baustellenbegehung" }, Betreffe(u, vm));

                Tippe(u, vm.InfoCommand, u.Host.Auf(() => vm.TerminlisteItems.Single()));
                var info = u.Seite<TerminInfoPage>();
                var ivm = (TerminInfoViewModel)info.BindingContext;
                // Dates show as day.month.year with leading zeros.
                Assert.Equal(("17.12.2026", "Kundentermin", "Neubau Elektro"), (ivm.Datum, ivm.Terminart, ivm.AuftragsBezeichnung));
                Assert.Contains("Hoffmann, Lukas", ivm.Ressourcen);
                Tippe(u, ivm.GoToAuftragInfo);
                Assert.Equal("Neubau Elektro", ((AuftragsinfoViewModel)u.Seite<AuftragsinfoPage>().BindingContext).Bezeichnung);

                // The info page's toolbar item opens a booking page preset to the appointment's
                // order 1001.
                Werkzeug(u, info);
                var zvm = (ZeitbuchungViewModel)u.Seite<ZeitbuchungPage>().BindingContext;
                Assert.Equal(1001, u.Host.Auf(() => zvm.ZeitbuchungAuftrag.AuftragsId));
                Buchen(u, zvm, 1001);
                // No message appeared in the whole run.
                Assert.Empty(u.Host.Meldungen);
            }
        }

        [Fact]
        public void AnwesenheitslisteZeigtDieBuchungenDesServers()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                var zvm = (ZeitbuchungViewModel)u.Seite<ZeitbuchungPage>().BindingContext;
                // Picks order 1002 in the order tree so that Buchen books on it.
                u.Host.Auf(() => { zvm.AuftragsbaumViewModel.SetzeGewaehltenAuftrag(new AuftragId(1002), null, true); return true; });
                var uuid = Buchen(u, zvm, 1002);

                u.Menue(EMenuId.Anwesenheitsliste);
                var vm = (AnwesenheitslisteViewModel)u.Seite<AnwesenheitslistePage>().BindingContext;
                // One entry per employee; the database holds five employees.
                Assert.Equal(5, vm.Ahl.Count);
                // Employee 5 is the one whose Montage booking was just made, so the server reports
                // them present with that order and service.
                var lukas = vm.Ahl.Single(a => a.MitarbeiterId == 5);
                Assert.Equal((AnwesenheitsstatusEnum.Anwesend, "Wartung Heizung\n (Müller GmbH)", "Montage"), (lukas.Anwesenheitsstatus, lukas.Auftrag, lukas.Leistung));
                // Who booked nothing in the ten days the page asks for is shown as such.
                Assert.All(vm.Ahl.Where(a => a.Anwesenheitsstatus == AnwesenheitsstatusEnum.Undefiniert), a => Assert.Equal(string.Format(AppResources.MehrAls, 10), a.Zeitangabe));

                Tippe(u, vm.GoToDetails, lukas);
                var details = (ZeitdatenAnwesenheitListViewModel)u.Seite<ZeitdatenDetailsPage>().BindingContext;
                // The details list holds the booking made above, matched by its uuid.
                Assert.Contains(details.Zbvm, z => z.Zeitbuchung.Uuid.ToString() == uuid);
                Assert.Empty(u.Host.Meldungen);
            }
        }

        [Fact]
        public void EinstellungenSchalterWerdenGespeichertUndVonIhrerVerwendungGelesen()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                u.Menue(EMenuId.Einstellungen);
                // Opening settings goes through the menu, so the fact waits until the tabbed page
                // is on top.
                u.WarteBis(() => Oben(u) is EinstellungenTabbedPage, "Einstellungen");
                var tabs = u.Host.Auf(() => ((EinstellungenTabbedPage)Oben(u)).Children.ToArray());
                // Exactly two tabs, user settings first, then system settings.
                Assert.Equal(new[] { typeof(BenutzereinstellungenPage), typeof(EinstellungenSystemPage) }, tabs.Select(t => t.GetType()));
                // Worked mapping: this switch is stored as BenutzerFormularPausenmeldung (false),
                // the next as TageOhneTermineUeberspringen (true), the third transfer switch as
                // AbgleichNachBuchungZeitdaten (false), and 90 minutes as AbgleichAppstartMinuten.
                u.Host.Auf(() => Schalter(tabs[0], AppResources.ZeitdatenUebernahmeFormularEinstellung).IsToggled = false);
                u.Host.Auf(() => Schalter(tabs[0], AppResources.TageOhneTermineUeberspringenEinstellung).IsToggled = true);
                // Saving through the toolbar item returns to the booking page.
                Werkzeug(u, tabs[0]);
                u.WarteBis(() => Oben(u) is ZeitbuchungPage, "Hauptmenü nach dem Speichern");

                // The system tab opens with the unlock word; its data transfer page saves the transfer switches.
                u.Menue(EMenuId.Einstellungen);
                u.WarteBis(() => Oben(u) is EinstellungenTabbedPage, "Einstellungen");
                var system = u.Host.Auf(() => ((EinstellungenTabbedPage)Oben(u)).Children[1]);
                // The system tab's toolbar item unlocks it when this word is set; the transfer
                // settings label appearing shows it is unlocked.
                u.Host.Auf(() => ((EinstellungenViewModel)system.BindingContext).Entsperrwort = "AppZ17");
                Werkzeug(u, system);
                u.WarteBis(() => Umgebung.Nachfahren(system).OfType<Label>().Any(l => l.Text == AppResourcesCommon.EinstellungenDatenuebertragung), "entsperrt");
                Tippe(u, system, l => l.Text == AppResourcesCommon.EinstellungenEditTitel);
                var uebertragung = u.Seite<EinstellungenDatenuebertragungPage>();
                // The third switch: send time data after a booking.
                u.Host.Auf(() => Umgebung.Nachfahren(uebertragung).OfType<Switch>().ElementAt(2).IsToggled = false);
                // The time picker's 90 minutes are saved as the number 90.
                u.Host.Auf(() => Umgebung.Nachfahren(uebertragung).OfType<TimePicker>().Single().Time = TimeSpan.FromMinutes(90));
                Werkzeug(u, uebertragung);
                u.WarteBis(() => Oben(u) is ZeitbuchungPage, "Hauptmenü nach dem Speichern");

                // What the database holds, and the transfer after a booking, which reads it, sends no time data.
                using (var db = new Database(new SQLiteConnection(u.Datenbankdatei), new Logger(null, null, "logs")))
                {
                    // Reads the settings from the database file itself, not from the app's running
                    // configuration.
                    var konfig = new AppKonfig(db, null);
                    Assert.Equal((false, true, false, 90), (konfig.Get(AppKonfig.BenutzerFormularPausenmeldung), konfig.Get(AppKonfig.TageOhneTermineUeberspringen),
                        konfig.Get(AppKonfig.AbgleichNachBuchungZeitdaten), konfig.Get(Fentetor.Apps.Common.Konfiguration.Konfig.AbgleichAppstartMinuten)));
                    // Asks which tasks a transfer triggered by a booking would run; only the time
                    // data flag is checked.
                    new DatenuebertragungService(u.Host.App, new Logger(null, null, "logs"), null)
                        .ErmittleAufgaben(db, Fentetor.Apps.Common.Models.EGrund.Zeitbuchung, out var bewegungsdaten, out _, out _, out _, out _);
                    Assert.False(bewegungsdaten);
                }

                // The appointment list skips days without appointments now.
                var vm = Terminliste(u, new DateTime(2026, 12, 15));
                // With skipping on, one Plus from 15 Dec passes the empty 16 Dec and shows 17 Dec.
                Tippe(u, vm.PlusCommand);
                Assert.Equal(new[] { "Baustellenbegehung" }, Betreffe(u, vm));
                Assert.Empty(u.Host.Meldungen);

                // A new password alone is saved, and the next transfer sends it.
                u.Menue(EMenuId.Einstellungen);
                u.WarteBis(() => Oben(u) is EinstellungenTabbedPage, "Einstellungen");
                system = u.Host.Auf(() => ((EinstellungenTabbedPage)Oben(u)).Children[1]);
                // The system tab is unlocked again before the password can be set.
                u.Host.Auf(() => ((EinstellungenViewModel)system.BindingContext).Entsperrwort = "AppZ17");
                Werkzeug(u, system);
                u.WarteBis(() => Umgebung.Nachfahren(system).OfType<Label>().Any(l => l.Text == AppResourcesCommon.EinstellungenDatenuebertragung), "entsperrt");
                u.Host.Auf(() => ((EinstellungenViewModel)system.BindingContext).Kennwort = "Neu999");
                Werkzeug(u, system);
                // A transfer sends the new password, and the only message is the access data
                // error, so the new password took effect.
                u.Menue(EMenuId.Datenuebertragung);
                u.WarteBis(() => u.Host.Meldungen.Any(), "Meldung");
                Assert.Contains(AppResourcesCommon.DatenuebertragungFehlerZugangsdaten, u.Host.Meldungen.Single());
            }
        }

        [Fact]
        public void InfoZeigtVersionGeraetUndZugangPacktDieLogsUndOeffnetDieEntwicklerfunktionen()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                u.Menue(EMenuId.InfoSupport);
                var info = u.Seite<Fentetor.Apps.Common.Views.InfoPage>();
                var ivm = (InfoViewModel)info.BindingContext;
                // The app info text starts with the version label followed by the app assembly's
                // version.
                Assert.StartsWith(AppResourcesCommon.InfoVersion + typeof(InfoViewModel).Assembly.GetName().Version, ivm.AppInfo);
                Assert.Contains("Culture: de-DE", ivm.InfoGeraet);
                // Access data shows the company id and the device id with the user's name, each
                // line ending in a newline.
                Assert.Equal($"{AppResourcesCommon.InfoFirmenId}4711{Environment.NewLine}{AppResourcesCommon.InfoAppkennung}105 (Hoffmann, Lukas){Environment.NewLine}", ivm.Zugangsdaten);

                Tippe(u, info, l => l.Text == AppResourcesCommon.InfoButtonLogfiles);
                // The diagnosis archive is written to FentetorApp2Medien under the extern folder
                // of the app's data folder.
                var medien = Path.Combine(u.Datenordner, "extern", "FentetorApp2Medien");
                u.WarteBis(() => Directory.Exists(medien) && Directory.GetFiles(medien, "FentetorApp2Diagnose_*.zip").Any(), "Diagnose-ZIP");
                // Single throws if more than one archive was written.
                using (var zip = ZipFile.OpenRead(Directory.GetFiles(medien, "*.zip").Single()))
                {
                    // The archive holds the database file and at least one log file.
                    Assert.Contains("FentetorApp2.db3", zip.Entries.Select(e => e.Name));
                    Assert.Contains(zip.Entries, e => e.Name.EndsWith(".log"));
                }
                // Packing the logs shows exactly one hint, asking whether to really send the
                // diagnosis data.
                Assert.Equal(AppResourcesCommon.PopupHinweis + ": " + AppResourcesCommon.InfoHinweisDiagnosedatenWirklichVersenden, u.Host.Meldungen.Single());

                // Tapping the version text opens the developer page.
                Tippe(u, info, l => l.Text == ivm.AppInfo);
                var entwickler = (EntwicklerViewModel)u.Seite<EntwicklerPage>().BindingContext;
                Tippe(u, entwickler.Entwicklerfunktionen.Single(f => f.Item1 == "Gruppenmitglieder anzeigen").Item2);
                u.WarteBis(() => u.Host.Meldungen.Count == 2, "Anzeige");
                // The second message lists the group members; with device 105 the list holds only
                // "Nada".
                Assert.Equal("Top-Info: Gruppenmitglieder:" + Environment.NewLine + "Nada", u.Host.Meldungen[1]);
                // Without a group leader, clocking in with a crew creates nothing, and the last selection is drawn from all employees.
                Tippe(u, entwickler.Entwicklerfunktionen.Single(f => f.Item1 == "Einstempeln mit Kolonne").Item2);
                Tippe(u, entwickler.Entwicklerfunktionen.Single(f => f.Item1 == "Letzte MA-Auswahl speichern").Item2);
                // Neither function left a booking behind.
                Assert.Equal(0, Db<int>(u, "select count(*) from Zeitbuchung"));
                // 40 days of 20 bookings each, in the device's (German) time zone.
                Tippe(u, entwickler.Entwicklerfunktionen.Single(f => f.Item1 == "Zeitbuchungen erzeugen").Item2);
                u.WarteBis(() => u.Host.Meldungen.Count == 3, "Zeitbuchungen angelegt");
                // 40 days times 20 bookings gives the 800 counted here and in the database.
                Assert.Equal("Zeitbuchungen angelegt: Es wurden 800 Zeitbuchungen angelegt", u.Host.Meldungen[2]);
                // Counts only rows whose status is not Geloescht.
                Assert.Equal(800, Db<int>(u, "select count(*) from Zeitbuchung where Status <> 'Geloescht'"));

                // The privacy statement and the icons' licence open their pages.
                u.Host.Auf(() => info.Navigation.PopAsync());
                u.Seite<Fentetor.Apps.Common.Views.InfoPage>();
                Tippe(u, info, l => l.Text == AppResourcesCommon.InfoButtonDatenschutz);
                // The privacy page's WebView holds HTML inline, and the check reads it from that
                // source.
                var html = ((HtmlWebViewSource)((WebView)u.Seite<Fentetor.Apps.Common.Views.DatenschutzerklaerungPage>().Content).Source).Html;
                Assert.Contains("<h1>Datenschutzerklärung</h1>", html);
                u.Host.Auf(() => info.Navigation.PopAsync());
                u.Seite<Fentetor.Apps.Common.Views.InfoPage>();
                Tippe(u, info, l => l.Text == "Lizenz Material Design Icons");
                // The licence page shows its text as a label inside a scroll view.
                var lizenz = (Label)((ScrollView)u.Seite<Fentetor.Apps.Common.Views.MaterialDesignLicensePage>().Content).Content;
                Assert.Contains("Apache License, Version 2.0", lizenz.Text);
            }
        }

        // ---- rules ----

        [Fact]
        public void SerieOhneGeloeschtenTerminUndMitEndeBeiOffenerSerie()
        {
            // A unique temporary database file per run, deleted in finally even if an assertion
            // fails.
            var pfad = Path.Combine(Path.GetTempPath(), $"fentetor-{Guid.NewGuid():N}.db3");
            try
            {
                using (var verbindung = new SQLiteConnection(pfad))
                {
                    var db = new Database(verbindung, new Logger(null, null, "logs"));
                    var s = DatenbankTests.Stammdaten();
                    db.StoreMitarbeiterMitGruppenfuehrern(s.Mitarbeiter, s.GruppenfuehrerMitarbeiter);
                    db.StoreAuftragsdaten(s.Auftragsordner, s.Auftraege, s.Arbeitsplaene, s.Leistungen, s.Fehlzeiten, s.Saldolisten);
                    db.StoreTerminarten(s.Terminarten);
                    // With this tombstone the series yields 1, 15 and 22 Dec, so the weekly date 8
                    // Dec drops out.
                    s.Terminliste.Single(t => t.Betreff == "Wochenbesprechung").Tombstones.Add(2);
                    // Each transfer stores the list again.
                    db.StoreTerminliste(s.Terminliste);
                    db.StoreTerminliste(s.Terminliste);

                    // Lists the appointments of resource 5 and sorts the series dates; Take(3)
                    // also shows that storing twice added no duplicates.
                    var tage = new TerminService(db, new List<RessourceId> { new RessourceId(5) }).Terminliste
                        .Where(t => t.Termin.Betreff == "Wochenbesprechung").Select(t => t.Termin.Von.Date).OrderBy(d => d).ToList();
                    Assert.Equal(new[] { new LocalDate(2026, 12, 1), new LocalDate(2026, 12, 15), new LocalDate(2026, 12, 22) }, tage.Take(3));
                    // Without end date or count the series ends (weekly, every week) 11 weeks from today.
                    var ende = LocalDate.FromDateTime(DateTime.Today).PlusWeeks(11);
                    // The last date lies within the week ending 11 weeks from today, so this check
                    // moves with the day the test runs.
                    Assert.InRange(tage.Last(), ende.PlusDays(-7), ende);
                }
            }
            finally
            {
                File.Delete(pfad);
            }
        }

        [Fact]
        public void TerminlisteUeberspringtBisZumNaechstenTerminSuchtUndBuchtNurMitAuftrag()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                // Starts on 30 Nov 2026, the day before the series' first date.
                var vm = Terminliste(u, new DateTime(2026, 11, 30));
                // Turns on skipping in the app's running configuration and reloads, so the
                // commands below skip empty days.
                u.Host.Auf(() => { u.Host.App.Konfig.Set(AppKonfig.TageOhneTermineUeberspringen, true); vm.DatenNeuLaden(); return true; });
                // Nothing lies before 30 Nov, so Minus only shows the no-earlier-appointments
                // message.
                Tippe(u, vm.MinusCommand);
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "keine früheren Termine");
                Assert.Equal($"{AppResources.KeineTermine}: {AppResources.KeineTermineVergangenheit}", u.Host.Meldungen[0]);
                // Plus skips to the series' first date, 1 Dec 2026.
                Tippe(u, vm.PlusCommand);
                Assert.Equal(new DateTime(2026, 12, 1), vm.DatumAngezeigt.Date);

                // No order, no booking.
                Tippe(u, vm.ZeitbuchungCommand, u.Host.Auf(() => vm.TerminlisteItems.Single()));
                u.WarteBis(() => u.Host.Meldungen.Count == 2, "kein Auftrag");
                Assert.Equal($"{AppResourcesCommon.PopupHinweis}: {AppResources.KeineAuftragZugeordnet}", u.Host.Meldungen[1]);

                // 100 days from today lies past the series' end of about 11 weeks, so Plus finds
                // no later appointment.
                u.Host.Auf(() => vm.DatumAngezeigt = DateTime.Today.AddDays(100));
                Tippe(u, vm.PlusCommand);
                u.WarteBis(() => u.Host.Meldungen.Count == 3, "keine späteren Termine");
                Assert.Equal($"{AppResources.KeineTermine}: {AppResources.KeineTermineZukunft}", u.Host.Meldungen[2]);

                // The search covers all days; leaving it brings the day back.
                Tippe(u, vm.SearchEnableCommand);
                // The search matches part of a subject, so "begehung" finds the site inspection on
                // any day.
                u.Host.Auf(() => vm.SearchText = "begehung");
                Tippe(u, vm.SearchCommand);
                u.WarteBis(() => vm.TerminlisteItems.Count == 1, "Suchergebnis");
                Assert.True(u.Host.Auf(() => vm.TerminlisteItems.Single().IsSearch));
                Tippe(u, vm.SearchEnableCommand);
                // The shown day is still 100 days ahead, so leaving the search brings back an
                // empty list.
                Assert.Empty(Betreffe(u, vm));

                // An appointment of a type missing from the list of types opens its info without a type.
                Db<int>(u, "update Termin set TerminartId = 99 where Betreff = ?", "Baustellenbegehung");
                // Goes to 17 Dec and reloads so the changed type id is read from the database.
                u.Host.Auf(() => { vm.DatumAngezeigt = new DateTime(2026, 12, 17); vm.DatenNeuLaden(); return true; });
                Tippe(u, vm.InfoCommand, u.Host.Auf(() => vm.TerminlisteItems.Single()));
                // The missing type shows as an empty string.
                Assert.Equal("", ((TerminInfoViewModel)u.Seite<TerminInfoPage>().BindingContext).Terminart);
            }
        }

        [Fact]
        public void AnwesenheitslisteBeiAusgefallenemServerMitHinweis()
        {
            using (var u = new Umgebung())
            {
                Angemeldet(u);
                u.Menue(EMenuId.Anwesenheitsliste);
                var vm = (AnwesenheitslisteViewModel)u.Seite<AnwesenheitslistePage>().BindingContext;
                // The same hint is expected on refresh and on opening the page.
                var hinweis = $"{AppResourcesCommon.PopupHinweis}: {AppResourcesCommon.DatenuebertragungFehlerServerNichtErreichbar}";
                // Outage mode lives on the server and outlasts this fact, so finally switches it
                // off whatever happens.
                Ausfall(true);
                try
                {
                    Tippe(u, vm.RefreshCommand);
                    u.WarteBis(() => u.Host.Meldungen.Count == 1, "Hinweis der Seite");
                    Assert.Equal(hinweis, u.Host.Meldungen[0]);
                    // After a failed refresh the list is empty.
                    Assert.Empty(vm.Ahl);

                    // Leaves the page first so that opening it again goes through the menu.
                    u.Menue(EMenuId.Zeitbuchung);
                    u.WarteBis(() => Oben(u) is ZeitbuchungPage, "Zeitbuchung");
                    u.Menue(EMenuId.Anwesenheitsliste);
                    u.WarteBis(() => u.Host.Meldungen.Count == 2, "Hinweis beim Öffnen");
                    Assert.Equal(hinweis, u.Host.Meldungen[1]);
                    // During the outage, opening the attendance list shows the hint and leaves the
                    // booking page on top.
                    Assert.IsType<ZeitbuchungPage>(u.Host.Auf(() => Oben(u)));
                }
                finally
                {
                    Ausfall(false);
                }
            }
        }

        [Fact]
        public void EntwicklerfunktionenDerKolonne()
        {
            using (var u = new Umgebung())
            {
                // Device 101 logs in as the user whose crew functions act on four employees.
                Angemeldet(u, "101");
                u.Menue(EMenuId.InfoSupport);
                var info = u.Seite<Fentetor.Apps.Common.Views.InfoPage>();
                Tippe(u, info, l => l.Text == ((InfoViewModel)info.BindingContext).AppInfo);
                var vm = (EntwicklerViewModel)u.Seite<EntwicklerPage>().BindingContext;
                // Looks up a developer function's command by its exact title; Single throws if
                // none or several match.
                ICommand Funktion(string name) => vm.Entwicklerfunktionen.Single(f => f.Item1 == name).Item2;

                Tippe(u, Funktion("Einstempeln mit Kolonne"));
                // Clocking in the crew leaves four open bookings that are not end-of-day bookings.
                Assert.Equal(4, Db<int>(u, "select count(*) from Zeitbuchung where BisInstant is null and not IstFeierabend"));
                Tippe(u, Funktion("Feierabend mit Kolonne"));
                // End of day closes those four bookings.
                Assert.Equal(4, Db<int>(u, "select count(*) from Zeitbuchung where BisInstant is not null"));

                // Saving random group members keeps the employees.
                Tippe(u, Funktion("Gruppenmitglieder speichern"));
                Tippe(u, Funktion("Gruppenmitglieder anzeigen"));
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "Anzeige");
                Assert.StartsWith("Top-Info: Gruppenmitglieder:", u.Host.Meldungen[0]);
                // Five employees remain in the database.
                Assert.Equal(5, Db<int>(u, "select count(*) from Mitarbeiter"));

                // Bookings are made up in a zone other than the German one, too.
                Umgebung.InZeitzone("America/New_York", () =>
                {
                    Tippe(u, Funktion("Zeitbuchungen erzeugen"));
                    u.WarteBis(() => u.Host.Meldungen.Count == 2, "Zeitbuchungen angelegt");
                });
                // The count matches the one in the German zone, 40 days of 20 bookings.
                Assert.Equal("Zeitbuchungen angelegt: Es wurden 800 Zeitbuchungen angelegt", u.Host.Meldungen[1]);
            }
        }
    }
}
