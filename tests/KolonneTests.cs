using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using CarouselView.FormsPlugin.Abstractions;
using Fentetor.App2.Controls;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Resources;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The crew time booking (Kolonne) of the group leader Max Mustermann (device 101), against the server replacement.</summary>
    public class KolonneTests
    {
        [Fact]
        public void KolonneBuchtTeamsUndUebertraegtSieAlsZeitbuchungsgruppen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden("101");
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü");
                Assert.True(u.Host.Auf(() => u.Host.App.HatKolonne));
                // The remark field switched on in the settings.
                u.Host.Auf(() => { var e = u.Host.App.EinstellungenViewModel; e.Bemerkungsfeld = 1; e.SpeichernCommand.Execute(null); return true; });
                u.Menue(EMenuId.Kolonne);
                var auswahl = u.Seite<KolonneMitarbeiterauswahlPage>();
                Knopf(u, auswahl, AppResources.AlleAuswaehlen);
                Symbol(u, auswahl, null);
                var seite = u.Seite<KolonneZeitbuchungPage>();
                var vm = u.Host.Auf(() => (KolonneZeitbuchungViewModel)seite.BindingContext);

                // The team of all four books on an order and service; the clock-in reaches the server at once.
                var team1 = u.Host.Auf(() => vm.Teams.Single());
                // The carousel page of the team shows the members' tiles.
                Assert.Equal(4, u.Host.Auf(() =>
                {
                    var inhalt = (View)Umgebung.Nachfahren(seite).OfType<CarouselViewControl>().Single().ItemTemplate.CreateContent();
                    inhalt.BindingContext = team1;
                    return Umgebung.Nachfahren(inhalt).OfType<MitarbeiterKachelControl>().Count();
                }));
                Waehle(u, team1, "Müller GmbH", "Neubau Elektro", "Montage");
                Buchen(u, seite, vm, 4);
                u.WarteBis(() => Umgebung.Gehalten()["zeitbuchungen"].Count(zb => Abfrage(u, "SELECT Uuid FROM Zeitbuchung").Contains((string)zb["uuid"])) == 4, "Einstempeln beim Server");

                // A second team: Wagner's tile taken over from the first team, on another order with travel time.
                Zurueck(u);
                Symbol(u, seite, "plus.png");
                var team2 = u.Host.Auf(() => vm.Teams[1]);
                Tippe(u, team2, "Wagner");
                Assert.False(u.Host.Auf(() => vm.Teams[0].MitarbeiterKachelViewModels.Single(k => k.Mitarbeiter.Nachname == "Wagner").Ausgewaehlt));
                Waehle(u, team2, "Stadtwerke Nord", "Leitungsbau 3", "Fahrzeit");
                Buchen(u, seite, vm, 4);
                Assert.Equal(2, u.Host.Auf(() => vm.AktiveTeams.Count));

                // The overview lists the teams and shows the chosen one in the carousel.
                Symbol(u, seite, "kolonne_liste.png");
                var uebersicht = u.Seite<KolonneOverviewPage>();
                var wagnerTeam = u.Host.Auf(() => vm.Teams.Single(t => t.Teammitglieder.Any(m => m.Nachname == "Wagner")));
                u.Host.Auf(() =>
                {
                    var control = Umgebung.Nachfahren(uebersicht).OfType<TeamControl>().Single(c => ((TeamViewModel)c.BindingContext).TeamId == wagnerTeam.TeamId);
                    ((IButtonController)Umgebung.Nachfahren(control).OfType<ImageButton>().Single()).SendClicked();
                    return true;
                });
                u.Seite<KolonneZeitbuchungPage>();
                Assert.Equal(u.Host.Auf(() => vm.Teams.IndexOf(wagnerTeam)), u.Host.Auf(() => Umgebung.Nachfahren(seite).OfType<CarouselViewControl>().Single().Position));

                // Extra details for Wagner's team: kilometres and a remark.
                u.Host.Auf(() => { vm.ZusatzinformationenBearbeitenCommand.Execute(wagnerTeam); return true; });
                var zusatz = u.Seite<KolonnenbuchungZusatzinfoPage>();
                u.Host.Auf(() =>
                {
                    Umgebung.Nachfahren(zusatz).OfType<Fentetor.Apps.Common.Controls.NumericEntry>().Single().Text = "42";
                    Umgebung.Nachfahren(zusatz).OfType<Editor>().Single().Text = "Kabel verlegt";
                    return true;
                });
                Symbol(u, zusatz, null);
                u.Seite<KolonneZeitbuchungPage>();

                // The first team switches to another order, and Becker ends.
                Zurueck(u);
                team1 = u.Host.Auf(() => vm.Teams.Single(t => t.Teammitglieder.Any(m => m.Nachname == "Becker")));
                Waehle(u, team1, "Wartung Heizung", "Montage");
                Tippe(u, team1, "Becker");
                Buchen(u, seite, vm, 3);
                // The end of day is refused in the minute in which the first team's booking began.
                var gebucht = DateTime.Now.Minute;
                while (DateTime.Now.Minute == gebucht)
                {
                    Thread.Sleep(100);
                }

                // End of the day for the crew, then a transfer by hand.
                Zurueck(u);
                Symbol(u, seite, "menue_feierabend.png");
                u.WarteBis(() => u.Host.Angezeigt is KolonneMitarbeiterauswahlPage, "Mitarbeiterauswahl nach dem Feierabend");
                u.Menue(EMenuId.Datenuebertragung);
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage main && !(main.Detail is NavigationPage n && n.CurrentPage is DatenuebertragungPage), "Übertragung");
                // The page closes after the first transfer that ends; the end of day's and the manual one may still be queued.
                u.WarteBis(() => Abfrage(u, "SELECT COUNT(*) FROM Zeitbuchung WHERE IstUebertragen = 0 OR (BisInstant IS NULL AND Status <> 'Geloescht')") == "0", "alles übertragen");
                List<string> uuids;
                using (var db = Datenbank(u))
                {
                    uuids = db.QueryScalars<string>("SELECT Uuid FROM Zeitbuchung");
                }

                var gehalten = Umgebung.Gehalten();
                var buchungen = gehalten["zeitbuchungen"].Where(zb => uuids.Contains((string)zb["uuid"])).ToList();
                Assert.All(buchungen, zb => Assert.NotEqual(JTokenType.Null, zb["bisTimeStamp"].Type));
                Func<int, string[]> leistungen = id => buchungen.Where(zb => (int)zb["mitarbeiterId"] == id)
                    .Select(zb => $"{zb["auftragsbezeichnung"]}/{zb["leistungsbezeichnung"]}").Distinct().OrderBy(s => s).ToArray();
                Assert.Equal(new[] { "Neubau Elektro/Montage", "Wartung Heizung/Montage" }, leistungen(1));
                Assert.Equal(new[] { "Neubau Elektro/Montage" }, leistungen(3));
                Assert.Equal(new[] { "Leitungsbau 3/Fahrzeit", "Neubau Elektro/Montage" }, leistungen(4));
                Assert.Contains(buchungen, zb => (int)zb["mitarbeiterId"] == 4 && (string)zb["bemerkung"] == "Kabel verlegt" && (int?)zb["gefahreneKilometer"] == 42);
                // Only the crew's end of day closes bookings as end of work, not a team's switch.
                Assert.Equal(new[] { "Leitungsbau 3", "Wartung Heizung", "Wartung Heizung" },
                    buchungen.Where(zb => (bool)zb["istFeierabend"]).Select(zb => (string)zb["auftragsbezeichnung"]).OrderBy(s => s));
                // Each booking lies in its team booking inside a group of the group leader.
                var teambuchungen = gehalten["zeitbuchungsgruppen"].Where(g => (int)g["erfasserId"] == 1).SelectMany(g => g["teams"]).SelectMany(t => t["teambuchungen"]).Select(tb => (string)tb["id"]).ToList();
                Assert.All(buchungen, zb => Assert.Contains((string)zb["teambuchungId"], teambuchungen));
            }
        }

        [Fact]
        public void MitarbeiterauswahlSuchtUndVerweigertLeereAuswahl()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden("101");
                var auswahl = u.Seite<KolonneMitarbeiterauswahlPage>();
                Action<string, string> suche = (text, erwartet) =>
                {
                    u.Host.Auf(() => Umgebung.Nachfahren(auswahl).OfType<SearchBar>().Single().Text = text);
                    u.WarteBis(() => string.Join(",", auswahl.Kacheln.Select(k => k.Mitarbeiter.Nachname)) == erwartet, $"Suche {text}: {erwartet}");
                };

                // Several terms, split by commas, and the short code are searched; one letter shows all again.
                suche("wag, bec", "Becker,Wagner");
                suche("mm", "Mustermann");
                suche("m", "Becker,Mustermann,Schmidt,Wagner");

                // Nobody chosen: refused with the page's message.
                Knopf(u, auswahl, AppResources.AlleAbwaehlen);
                Symbol(u, auswahl, null);
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "Meldung");
                Assert.Equal($"{AppResourcesCommon.PopupHinweis}: {AppResourcesCommon.KeineMitarbeiterAusgewaehlt}", u.Host.Meldungen.Single());
                Assert.Same(auswahl, u.Host.Angezeigt);

                // A choice hidden by a later search still counts.
                suche("wag", "Wagner");
                Tippe(u, u.Host.Auf(() => auswahl.Kacheln.Single()));
                suche("bec", "Becker");
                Tippe(u, u.Host.Auf(() => auswahl.Kacheln.Single()));
                Symbol(u, auswahl, null);
                var seite = u.Seite<KolonneZeitbuchungPage>();
                Assert.Equal(new[] { "Becker", "Wagner" }, u.Host.Auf(() =>
                    ((KolonneZeitbuchungViewModel)seite.BindingContext).Teams.Single().Teammitglieder.Select(m => m.Nachname).OrderBy(n => n).ToArray()));
            }
        }

        [Fact]
        public void BuchenPrueftAuswahlMinuteUndPflichtbemerkung()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden("101");
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü");
                // The remark field made mandatory in the settings.
                u.Host.Auf(() => { var e = u.Host.App.EinstellungenViewModel; e.Bemerkungsfeld = 2; e.SpeichernCommand.Execute(null); return true; });
                var auswahl = u.Seite<KolonneMitarbeiterauswahlPage>();
                Knopf(u, auswahl, AppResources.AlleAuswaehlen);
                Symbol(u, auswahl, null);
                var seite = u.Seite<KolonneZeitbuchungPage>();
                var vm = u.Host.Auf(() => (KolonneZeitbuchungViewModel)seite.BindingContext);
                var meldungen = new List<string>();
                Action<Action, string> erwarte = (aktion, text) =>
                {
                    aktion();
                    meldungen.Add($"{AppResourcesCommon.PopupHinweis}: {text}");
                    u.WarteBis(() => u.Host.Meldungen.Count == meldungen.Count, text);
                    Assert.Equal(meldungen, u.Host.Meldungen);
                };
                Action buchen = () => u.Host.Auf(() => { ((IButtonController)Umgebung.Nachfahren(seite).OfType<Button>().Single()).SendClicked(); return true; });

                erwarte(buchen, AppResources.KolonneFehlerKeineAuswahl);
                erwarte(() => Symbol(u, seite, "menue_feierabend.png"), AppResources.FeierabendKeineBuchung);
                var team = u.Host.Auf(() => vm.Teams.Single());
                var namen = new[] { "Becker", "Mustermann", "Schmidt", "Wagner" };
                Waehle(u, team, "Müller GmbH", "Neubau Elektro", "Montage");
                Array.ForEach(namen, n => Tippe(u, team, n));
                erwarte(buchen, AppResourcesCommon.KeineMitarbeiterAusgewaehlt);
                Array.ForEach(namen, n => Tippe(u, team, n));
                // What follows has to stay within the minute of the clock-in.
                u.WarteBis(() => DateTime.Now.Second < 45, "Beginn einer Minute");
                Buchen(u, seite, vm, 4);
                erwarte(buchen, AppResources.ZeitbuchungKeineAenderung);

                // A change of the running team needs the mandatory remark (given on the extra details page); within the
                // same minute it only corrects the running bookings, and end of day is refused.
                Waehle(u, u.Host.Auf(() => vm.Teams.Single()), "Wartung Heizung", "Pause");
                erwarte(buchen, AppResources.KolonneBemerkungFehlt);
                u.Host.Auf(() => { vm.ZusatzinformationenBearbeitenCommand.Execute(vm.Teams.Single()); return true; });
                var zusatz = u.Seite<KolonnenbuchungZusatzinfoPage>();
                u.Host.Auf(() => Umgebung.Nachfahren(zusatz).OfType<Editor>().Single().Text = "Heizung entlüftet");
                Symbol(u, zusatz, null);
                u.Seite<KolonneZeitbuchungPage>();
                buchen();
                u.WarteBis(() => vm.BuchenMoeglich && Abfrage(u, "SELECT AuftragsId || ' ' || Auftragsbezeichnung || '/' || Leistungsbezeichnung || '/' || Bemerkung FROM Zeitbuchung WHERE Status <> 'Geloescht'")
                    == string.Join(",", Enumerable.Repeat("1002 Wartung Heizung/Pause/Heizung entlüftet", 4)), "in derselben Minute geändert");
                erwarte(() => Symbol(u, seite, "menue_feierabend.png"), AppResources.FeierabendBuchungZuKurz);
            }
        }

        /// <summary>Taps the button with this text on the page.</summary>
        private static void Knopf(Umgebung u, Page seite, string text) =>
            u.Host.Auf(() => { ((IButtonController)Umgebung.Nachfahren(seite).OfType<Button>().Single(b => b.Text == text)).SendClicked(); return true; });

        /// <summary>Taps the toolbar item with this icon (null: the first item).</summary>
        private static void Symbol(Umgebung u, Page seite, string bild) => u.Host.Auf(() =>
        {
            ((IMenuItemController)seite.ToolbarItems.First(t => bild == null || ((FileImageSource)t.IconImageSource)?.File == bild)).Activate();
            return true;
        });

        /// <summary>Taps an employee's tile (the control the pages' templates show for it).</summary>
        private static void Tippe(Umgebung u, MitarbeiterKachelViewModel kachel) => u.Host.Auf(() =>
        {
            var control = new MitarbeiterKachelControl { BindingContext = kachel };
            ((TapGestureRecognizer)control.GestureRecognizers[0]).SendTapped(control);
            return true;
        });

        private static void Tippe(Umgebung u, TeamViewModel team, string nachname) =>
            Tippe(u, u.Host.Auf(() => team.MitarbeiterKachelViewModels.Single(k => k.Mitarbeiter.Nachname == nachname)));

        /// <summary>Chooses order (through the folders given) and service for the team, as the pickers on its carousel page do.</summary>
        private static void Waehle(Umgebung u, TeamViewModel team, params string[] pfad)
        {
            u.Host.Auf(() => { team.ZbVm.AuftragsbaumViewModel.AuftragAuswaehlenCommand.Execute(null); return true; });
            for (int i = 0; i < pfad.Length; i++)
            {
                if (i == pfad.Length - 1)
                {
                    u.Seite<KolonneZeitbuchungPage>();
                    u.Host.Auf(() => { team.ZbVm.LeistungAuswahlViewModel.LeistungAuswaehlenCommand.Execute(null); return true; });
                }
                var name = pfad[i];
                Func<ListView> liste = () => Umgebung.Nachfahren(u.Host.Angezeigt).OfType<ListView>().SingleOrDefault(l => l.ItemsSource.Cast<object>().Any(o => Bezeichnung(o) == name));
                u.WarteBis(() => liste() != null, name);
                u.Host.Auf(() => { liste().NotifyRowTapped(liste().ItemsSource.Cast<object>().ToList().FindIndex(o => Bezeichnung(o) == name), null); return true; });
            }
            u.Seite<KolonneZeitbuchungPage>();
        }

        private static string Bezeichnung(object eintrag) => (string)eintrag.GetType().GetProperty("Bezeichnung").GetValue(eintrag);

        /// <summary>Taps "Buchen" and waits until the booking is done and this many employees are clocked in.</summary>
        private static void Buchen(Umgebung u, KolonneZeitbuchungPage seite, KolonneZeitbuchungViewModel vm, int eingestempelt)
        {
            u.Host.Auf(() => { ((IButtonController)Umgebung.Nachfahren(seite).OfType<Button>().Single()).SendClicked(); return true; });
            u.WarteBis(() => vm.BuchenMoeglich && vm.AktiveTeams.Sum(t => t.Teammitglieder.Count) == eingestempelt
                && vm.Teams.Count == vm.AktiveTeams.Count, "gebucht");
        }

        private static SQLiteConnection Datenbank(Umgebung u) => new SQLiteConnection(u.Datenbankdatei);

        private static string Abfrage(Umgebung u, string sql)
        {
            using (var db = Datenbank(u))
            {
                return string.Join(",", db.QueryScalars<string>(sql));
            }
        }

        /// <summary>The app reads the system clock: moves all stored bookings ten minutes back, as if that much time had passed.</summary>
        private static void Zurueck(Umgebung u)
        {
            using (var db = Datenbank(u))
            {
                db.Execute("UPDATE Zeitbuchung SET VonInstant = VonInstant - 6000000000, BisInstant = BisInstant - 6000000000");
            }
        }
    }
}
