/*
 * Drives the app's time booking through its pages the way taps would, and checks the outcome in
 * the app's SQLite database and in the data the server replacement holds. Each test opens a fresh
 * Umgebung, saves the settings and access data with Starte (or Anmelden), and then books through
 * Buche and Abschliessen. UI work runs on the main thread through Host.Auf. Elapsed time is faked
 * by rewriting VonInstant and BisInstant with SQL instead of waiting. Steps that start a transfer
 * are wrapped in MitUebertragung, so that a later check does not race the app's reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Fentetor.App2;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Domainmodel;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>Time booking, end of day, time data and balances of the single employee Lukas Hoffmann (device 105).</summary>
    public class ZeitbuchungTests
    {
        /// <summary>
        /// Instants count 100-ns ticks since the Unix epoch, so one minute is 60 × 10,000,000
        /// ticks; 30 * Minute is 18,000,000,000.
        /// </summary>
        private const long Minute = 600000000L;

        /// <summary>
        /// Mirrors the columns of the Zeitbuchung table that the tests read; sqlite-net maps the
        /// columns by property name.
        /// </summary>
        private sealed class Zeile
        {
            public string Uuid { get; set; }
            public long VonInstant { get; set; }
            public long? BisInstant { get; set; }
            public int AuftragsId { get; set; }
            public int LeistungsId { get; set; }
            public string Bemerkung { get; set; }
            public string PosVonStatus { get; set; }
            public string PosBisStatus { get; set; }
            public bool IstFeierabend { get; set; }
            public bool IstUebertragen { get; set; }
            public int? GefahreneKilometer { get; set; }
        }

        /// <summary>The bookings in the app's database (without the replaced copies), oldest first.</summary>
        private static List<Zeile> Buchungen(Umgebung u)
        {
            // Read-only, so the check cannot take a write lock away from the running app.
            using (var db = new SQLiteConnection(u.Datenbankdatei, SQLiteOpenFlags.ReadOnly))
            {
                // Ordering by start makes b[0] the earlier booking, which the tests index on.
                return db.Query<Zeile>("SELECT * FROM Zeitbuchung WHERE Status <> 'Geloescht' ORDER BY VonInstant");
            }
        }

        /// <summary>Runs the step and waits until the transfer it starts has finished (the app then reloads its settings and the order tree).</summary>
        private static void MitUebertragung(Umgebung u, Action schritt)
        {
            var fertig = false;
            // With |= the flag stays true once any event reports the end, even if later events
            // report Fertig false.
            EventHandler<AppDataTransferEventArgs> handler = (s, e) => fertig |= e.Fertig;
            // The handler is registered before the step, so a transfer that ends during the step
            // is not missed. The flag is only read inside WarteBis, whose condition also runs on
            // the main thread.
            u.Host.Auf(() => { u.Host.App.DatenuebertragungViewModel.AppDataTransfer += handler; return true; });
            schritt();
            u.WarteBis(() => fertig, "Ende der Übertragung");
            u.Host.Auf(() => { u.Host.App.DatenuebertragungViewModel.AppDataTransfer -= handler; return true; });
        }

        /// <summary>Moves the start of the running booking back, as if it had begun that long ago.</summary>
        private static void Verschiebe(Umgebung u, int minuten) =>
            Sql(u, "UPDATE Zeitbuchung SET VonInstant = VonInstant - ? WHERE BisInstant IS NULL", minuten * Minute);

        /// <summary>
        /// Parameters bind in order to the ? placeholders. The 5 s busy timeout lets the write wait
        /// while the app holds the database instead of failing at once.
        /// </summary>
        private static void Sql(Umgebung u, string sql, params object[] werte)
        {
            using (var db = new SQLiteConnection(u.Datenbankdatei) { BusyTimeout = TimeSpan.FromSeconds(5) })
            {
                db.Execute(sql, werte);
            }
        }

        /// <summary>The booking with this uuid as the server replacement holds it.</summary>
        private static JToken Gehalten(string uuid) =>
            Umgebung.Gehalten()["zeitbuchungen"]
                .SingleOrDefault(z => (string)z["uuid"] == uuid);

        /// <summary>Sets the remark field in the first settings, saves the access data and opens the time booking page.</summary>
        private static ZeitbuchungViewModel Starte(Umgebung u, int bemerkungsfeld, Action<EinstellungenViewModel> einstellungen = null)
        {
            // The settings page comes first on a new data folder; the remark field and any extra
            // settings are set before Anmelden saves them all.
            var seite = u.Seite<EinstellungenSystemPage>();
            u.Host.Auf(() =>
            {
                var vm = (EinstellungenViewModel)seite.BindingContext;
                vm.Bemerkungsfeld = bemerkungsfeld;
                // The callback runs on the main thread, after the remark field is set, with the
                // page's view model.
                einstellungen?.Invoke(vm);
                return true;
            });
            // Saving the access data leads to the main menu, which Menue waits for.
            u.Anmelden();
            u.Menue(EMenuId.Zeitbuchung);
            return (ZeitbuchungViewModel)u.Seite<ZeitbuchungPage>().BindingContext;
        }

        /// <summary>Taps the row of the shown page's list whose item the condition picks.</summary>
        private static void Tippe<T>(Umgebung u, Func<T, bool> welche)
        {
            // A function rather than a value, because the shown page can change while waiting; it
            // takes the first list holding any item the condition accepts.
            Func<ListView> liste = () => u.Host.Angezeigt.Descendants().OfType<ListView>().FirstOrDefault(l => l.ItemsSource?.OfType<T>().Any(welche) == true);
            u.WarteBis(() => liste() != null, typeof(T).Name);
            u.Host.Auf(() =>
            {
                var l = liste();
                // The index is found over all items, cast to object, so a list that mixes in other
                // item types still yields the right row.
                l.NotifyRowTapped(l.ItemsSource.Cast<object>().ToList().FindIndex(o => o is T t && welche(t)), null);
                return true;
            });
        }

        /// <summary>Chooses the order in the order tree (from the top level) and the service, then taps "Buchen".</summary>
        private static void Buche(Umgebung u, ZeitbuchungViewModel vm, string ordner, string auftrag, string leistung)
        {
            // Opens the order tree from the time booking page.
            u.Host.Auf(() => { vm.AuftragsbaumViewModel.AuftragAuswaehlenCommand.Execute(null); return true; });
            var baum = u.Seite<AuftragsBaumPage>();
            // With an order already chosen, the tree does not start at the top level.
            if (u.Host.Auf(() => vm.ZeitbuchungAuftrag != null))
            {
                // The tree opens in the folder of the chosen order; back shows the level above.
                u.Host.Auf(() => u.Host.App.MainPage.SendBackButtonPressed());
                // Waits for a different tree page instance, since the one just left is also an
                // AuftragsBaumPage.
                u.WarteBis(() => u.Host.Angezeigt is AuftragsBaumPage && u.Host.Angezeigt != baum, "oberste Ebene");
            }
            // Folder first, then the order inside it; choosing the order returns to the time
            // booking page.
            Tippe<AuftragsbaumItem>(u, a => a.Bezeichnung == ordner);
            Tippe<AuftragsbaumItem>(u, a => a.Bezeichnung == auftrag);
            u.Seite<ZeitbuchungPage>();
            u.Host.Auf(() => { vm.LeistungAuswahlViewModel.LeistungAuswaehlenCommand.Execute(null); return true; });
            u.Seite<LeistungListPage>();
            Tippe<ILeistung>(u, l => l.Bezeichnung == leistung);
            u.Seite<ZeitbuchungPage>();
            // This tap either books at once or opens the completion page, depending on the remark
            // field setting.
            u.Host.Auf(() => { vm.ZeitBuchenCommand.Execute(null); return true; });
        }

        /// <summary>Enters the remark (and kilometres) on the completion page, taps "Übernehmen" and waits until the page has closed.</summary>
        private static void Abschliessen(Umgebung u, string bemerkung, string kilometer = null, bool schliesst = true)
        {
            // The completion page appears when a running booking is closed by a new one or by end
            // of day.
            var seite = u.Seite<ZeitbuchungAbschliessenPage>();
            u.Host.Auf(() =>
            {
                seite.Descendants().OfType<Editor>().Single().Text = bemerkung;
                if (kilometer != null)
                {
                    // Only pages that ask for kilometres have an Entry; Single fails if there is
                    // none.
                    seite.Descendants().OfType<Entry>().Single().Text = kilometer;
                }
                ((IMenuItemController)seite.ToolbarItems.Single()).Activate();
                return true;
            });
            // Pass false when the input is expected to be refused and the page stays open.
            if (schliesst)
            {
                // BuchenMoeglich guards against reading the page before the booking is stored.
                u.WarteBis(() => u.Host.Angezeigt is ZeitbuchungPage z && ((ZeitbuchungViewModel)z.BindingContext).BuchenMoeglich, "Zeitbuchung nach dem Abschluss");
            }
        }

        /// <summary>
        /// Matches by ending, since a shown message may carry more text in front of the expected
        /// resource text.
        /// </summary>
        private static void Meldung(Umgebung u, string text)
        {
            u.WarteBis(() => u.Host.Meldungen.Any(m => m.EndsWith(text)), text);
            // Clearing means a later Meldung with the same text needs a new message and not the
            // old one.
            u.Host.Auf(() => { u.Host.Meldungen.Clear(); return true; });
        }

        /// <summary>
        /// Switching order and service closes the running booking with a remark and starts the next
        /// at the same instant.
        /// </summary>
        [Fact]
        public void ZeitbuchungWechseltAuftragUndLeistung()
        {
            using (var u = new Umgebung())
            {
                // The position feature is licensed: the location stand-in has no provider.
                var vm = Starte(u, 1, e => u.Host.App.Konfig.Set(AppKonfig.FeaturePosition, true));
                MitUebertragung(u, () => Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Montage"));
                Meldung(u, AppResources.ZeitbuchungStandortAktivieren);
                // Makes the first booking 30 minutes old before it is closed.
                Verschiebe(u, 30);

                Buche(u, vm, "Stadtwerke Nord", "Leitungsbau 3", "Fahrzeit");
                var seite = u.Seite<ZeitbuchungAbschliessenPage>();
                // A remark over the allowed length is cut by the page, which shows no characters left.
                Assert.Equal(ZeitbuchungViewModel.BemerkungMaxLaenge, u.Host.Auf(() =>
                {
                    // 300 characters go in through the Editor, which lets the page cut them down
                    // to BemerkungMaxLaenge.
                    seite.Descendants().OfType<Editor>().Single().Text = new string('x', 300);
                    return vm.Bemerkung.Length;
                }));
                Assert.Contains(string.Format(AppResources.ZeichenVerfuegbar, 0), u.Host.Auf(() => seite.Descendants().OfType<Label>().Select(l => l.Text).ToList()));
                MitUebertragung(u, () => Abschliessen(u, "Kabel verlegt"));

                var b = Buchungen(u);
                Assert.Equal((1001, 1, "Kabel verlegt", "Gesperrt", "Gesperrt"), (b[0].AuftragsId, b[0].LeistungsId, b[0].Bemerkung, b[0].PosVonStatus, b[0].PosBisStatus));
                // 30 minutes from Verschiebe plus the test's own run time, which must stay under
                // one more minute.
                Assert.InRange(b[0].BisInstant.Value - b[0].VonInstant, 30 * Minute, 31 * Minute);
                // The second booking starts exactly where the first ended and is still running (no
                // end).
                Assert.Equal((1003, 2, b[0].BisInstant, null, "Gesperrt"), (b[1].AuftragsId, b[1].LeistungsId, (long?)b[1].VonInstant, b[1].BisInstant, b[1].PosVonStatus));
                Meldung(u, AppResources.ZeitbuchungStandortAktivieren);
            }
        }

        /// <summary>
        /// With AbgleichNachBuchungZeitdaten off, a booking does not send anything, so Buche needs
        /// no MitUebertragung.
        /// </summary>
        [Fact]
        public void FeierabendSchliesstAbUndUebertraegtDieBuchungenDesTages()
        {
            using (var u = new Umgebung())
            {
                // Bookings during the day stay on the device; the end of day sends them.
                var vm = Starte(u, 1, e => e.AbgleichNachBuchungZeitdaten = false);
                Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Fahrzeit");
                // Waits for the stored row, because no transfer end marks that the booking is
                // done.
                u.WarteBis(() => Buchungen(u).Count == 1 && vm.BuchenMoeglich, "Buchung");
                Verschiebe(u, 45);
                Assert.False(Buchungen(u).Single().IstUebertragen);

                u.Menue(EMenuId.Feierabend);
                // End of day asks for a remark and kilometres and starts the transfer.
                MitUebertragung(u, () => Abschliessen(u, "Baustelle geräumt", "42"));
                var b = Buchungen(u).Single();
                Assert.Equal((true, true, "Baustelle geräumt", 42), (b.IstFeierabend, b.IstUebertragen, b.Bemerkung, b.GefahreneKilometer));
                var s = Gehalten(b.Uuid);
                // The server holds the end in milliseconds: BisInstant / 10,000 ticks, cut toward
                // zero, so 25,000 ticks becomes "2".
                Assert.Equal((true, "Baustelle geräumt", 42, (b.BisInstant / 10000).ToString()),
                    ((bool)s["istFeierabend"], (string)s["bemerkung"], (int)s["gefahreneKilometer"], (string)s["bisTimeStamp"]));
            }
        }

        [Fact]
        public void ZeitdatenZeigenDenTagUndBearbeitenDieBemerkung()
        {
            using (var u = new Umgebung())
            {
                // Remark field 1 shows the completion page when a booking is closed.
                var vm = Starte(u, 1);
                // The first booking begins today too, as the time data show one day.
                while (DateTime.Now.TimeOfDay < TimeSpan.FromMinutes(2))
                {
                    Thread.Sleep(1000);
                }
                MitUebertragung(u, () => Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Montage"));
                // Keeps the moved start after midnight. At 00:30 it moves back 29 minutes, and
                // from 01:01 on it always moves 60.
                Verschiebe(u, Math.Min(60, (int)DateTime.Now.TimeOfDay.TotalMinutes - 1));
                Buche(u, vm, "Müller GmbH", "Wartung Heizung", "Pause");
                // An empty remark is accepted, as the remark field here is not mandatory.
                MitUebertragung(u, () => Abschliessen(u, ""));

                u.Menue(EMenuId.Zeitdaten);
                u.Seite<ZeitdatenPage>();
                // Any row will do, as the only day shown is today.
                Tippe<ZeitdatenDetailsViewModel>(u, d => true);
                var seite = u.Seite<ZeitdatenDetailsPage>();
                var liste = (ZeitdatenZeitbuchungenListViewModel)seite.BindingContext;
                // The running booking is listed first, and only it allows editing its remark.
                Assert.Equal(new[] { ("Wartung Heizung", "Pause", true), ("Neubau Elektro", "Montage", false) },
                    liste.Zbvm.Select(z => (z.Auftragsbezeichnung, z.Leistungsbezeichnung, z.KannBemerkungBearbeiten)));
                // The running booking gives the day no end time, so the end shows the running-day
                // text.
                Assert.Equal(AppResources.ZeitdatenLaufenderTag, liste.BisText);

                // A finished booking that was sent keeps its remark; the running one can be edited.
                Tippe<ZeitdatenBuchungsdetailsViewModel>(u, z => z.Leistungsbezeichnung == "Montage");
                // The tap on the sent booking pushes no page; the stack check below proves it, as
                // the edit page sits right above the details.
                Tippe<ZeitdatenBuchungsdetailsViewModel>(u, z => z.Leistungsbezeichnung == "Pause");
                u.WarteBis(() => u.Host.Angezeigt.GetType().Name == "BemerkungEditierenPage", "BemerkungEditierenPage");
                var bearbeiten = u.Host.Angezeigt;
                // Skip(1) leaves out the root page of the navigation stack.
                Assert.Equal(new[] { "ZeitdatenDetailsPage", "BemerkungEditierenPage" }, u.Host.Auf(() => bearbeiten.Navigation.NavigationStack.Skip(1).Select(p => p.GetType().Name).ToArray()));
                u.Host.Auf(() =>
                {
                    bearbeiten.Descendants().OfType<Editor>().Single().Text = "Mittagspause";
                    ((IMenuItemController)bearbeiten.ToolbarItems.Single()).Activate();
                    return true;
                });
                // Waits for the details page to return and reload, so that its first row carries
                // the new remark.
                u.WarteBis(() => u.Host.Angezeigt == seite && ((ZeitdatenZeitbuchungenListViewModel)seite.BindingContext).Zbvm[0].Bemerkung == "Mittagspause", "neu geladene Zeitdaten");
                var b = Buchungen(u);
                // The edited running booking is stored but not sent; the closed one was sent with
                // its own transfer.
                Assert.Equal((null, "Mittagspause", false), (b[1].BisInstant, b[1].Bemerkung, b[1].IstUebertragen));
                Assert.True(b[0].IstUebertragen);
            }
        }

        [Fact]
        public void SaldolisteZeigtDieKontenDesMitarbeiters()
        {
            using (var u = new Umgebung())
            {
                // Only the access data are needed; no remark field is set.
                u.Anmelden();
                u.Menue(EMenuId.Saldoliste);
                var seite = u.Seite<SaldolistePage>();
                // Only visible labels count, so a hidden label with the same text cannot pass the
                // check.
                var texte = u.Host.Auf(() => seite.Descendants().OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).ToList());
                // Lukas Hoffmann (employee 5): the balances come in minutes, his leave account is kept in hours.
                foreach (var wert in new[] { "05:00 h", "85:00 h", "168:00 h", "240:00 h", "08:00 h", "248:00 h", "16:00 h", "64:00 h" })
                {
                    Assert.Contains(wert, texte);
                }
            }
        }

        [Fact]
        public void BuchungenOhneAuswahlOhneAenderungOderInDerselbenMinuteWerdenAbgewiesen()
        {
            using (var u = new Umgebung())
            {
                // Remark field 0: closing a booking shows no completion page.
                var vm = Starte(u, 0);
                // Booking before any order or service is chosen is refused.
                u.Host.Auf(() => { vm.ZeitBuchenCommand.Execute(null); return true; });
                Meldung(u, AppResources.ZeitbuchungFehlerKeineAuswahl);
                u.Menue(EMenuId.Feierabend);
                // End of day with no running booking is refused too.
                Meldung(u, AppResources.FeierabendKeineBuchung);

                MitUebertragung(u, () => Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Montage"));
                // Booking the same order and service again is refused as no change.
                u.Host.Auf(() => { vm.ZeitBuchenCommand.Execute(null); return true; });
                Meldung(u, AppResources.ZeitbuchungKeineAenderung);

                // Within the minute the booking started, end of day is refused and a new choice replaces the booking.
                SpinWait.SpinUntil(() => DateTime.UtcNow.Second < 45);
                // UTC ticks since the Unix epoch, the same scale as VonInstant.
                Sql(u, "UPDATE Zeitbuchung SET VonInstant = ? WHERE BisInstant IS NULL", DateTime.UtcNow.Ticks - DateTime.UnixEpoch.Ticks);
                u.Menue(EMenuId.Feierabend);
                Meldung(u, AppResources.FeierabendBuchungZuKurz);
                var erste = Buchungen(u).Single();
                MitUebertragung(u, () => Buche(u, vm, "Müller GmbH", "Wartung Heizung", "Fahrzeit"));
                var b = Buchungen(u).Single();
                // Within that minute the new choice changes the running row in place; uuid and
                // start stay, and the order changes.
                Assert.Equal((erste.Uuid, erste.VonInstant, 1002, (long?)null), (b.Uuid, b.VonInstant, b.AuftragsId, b.BisInstant));
            }
        }

        [Fact]
        public void AbschlussVerlangtDieBemerkungUndDerTagTrenntPausenVonArbeitszeit()
        {
            using (var u = new Umgebung())
            {
                // Remark field as mandatory field.
                var vm = Starte(u, 2);
                MitUebertragung(u, () => Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Montage"));
                Verschiebe(u, 60);
                Buche(u, vm, "Müller GmbH", "Neubau Elektro", "Pause");
                // A remark of only a space is refused, so the page stays open.
                Abschliessen(u, " ", schliesst: false);
                Meldung(u, AppResources.ZeitbuchungBemerkungPflicht);
                // Set on the view model directly, past the Editor's cut, so the length rule itself
                // is reached with one character too many.
                u.Host.Auf(() => vm.Bemerkung = new string('x', ZeitbuchungViewModel.BemerkungMaxLaenge + 1));
                u.Host.Auf(() => { ((IMenuItemController)u.Host.Angezeigt.ToolbarItems.Single()).Activate(); return true; });
                Meldung(u, string.Format(AppResources.ZeitbuchungBemerkungZuLang, 1));
                // The refused attempts stored no second booking.
                Assert.Single(Buchungen(u));
                MitUebertragung(u, () => Abschliessen(u, "Montage EG"));
                Verschiebe(u, 30);
                MitUebertragung(u, () =>
                {
                    u.Menue(EMenuId.Feierabend);
                    Abschliessen(u, "Pause");
                });

                // Yesterday 07:00-09:00 assembly, 09:00-09:45 break (local time).
                var gestern = new DateTimeOffset(DateTime.Today.AddDays(-1)).UtcTicks - DateTime.UnixEpoch.Ticks;
                var b = Buchungen(u);
                // 420 minutes is 07:00 and 540 minutes is 09:00.
                Sql(u, "UPDATE Zeitbuchung SET VonInstant = ?, BisInstant = ? WHERE Uuid = ?", gestern + 420 * Minute, gestern + 540 * Minute, b[0].Uuid);
                // The break runs 09:00 to 09:45, that is 540 to 585 minutes.
                Sql(u, "UPDATE Zeitbuchung SET VonInstant = ?, BisInstant = ? WHERE Uuid = ?", gestern + 540 * Minute, gestern + 585 * Minute, b[1].Uuid);
                u.Menue(EMenuId.Zeitdaten);
                u.Seite<ZeitdatenPage>();
                Tippe<ZeitdatenDetailsViewModel>(u, d => true);
                var tag = (ZeitdatenZeitbuchungenListViewModel)u.Seite<ZeitdatenDetailsPage>().BindingContext;
                // 120 minutes of work and 45 of break; no unpaid work time is shown.
                Assert.Equal(("07:00 Uhr", "09:45 Uhr", "2:00 h", "0:45 h", ""), (tag.VonText, tag.BisText, tag.ArbeitszeitText, tag.PausenzeitText, tag.UnbezahlteArbeitszeitText));
            }
        }
    }
}
