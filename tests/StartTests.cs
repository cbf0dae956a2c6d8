/*
 * Runs the app from its first start: the access-data page, signing in, the data transfer that
 * follows, and the main menu. Umgebung plays the server side, so a wrong password comes back as an
 * access-data error and returns the app to the settings. Menu entries are read from the master
 * page, and each entry is opened in turn.
 */
using System;
using System.Linq;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Konfiguration;
using Xamarin.Forms;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The start, the settings (access data) and the data transfer, against the server replacement.</summary>
    public class StartTests
    {
        /// <summary>
        /// The menu is the third child of the master page's StackLayout, a ListView of
        /// FentetorMenueItem; its MenuIds are returned.
        /// </summary>
        private static EMenuId[] MenueEintraege(Umgebung u) => u.Host.Auf(() =>
            ((ListView)((StackLayout)((ContentPage)((MainNavigationPage)u.Host.App.MainPage).Master).Content).Children[2])
                .ItemsSource.Cast<Fentetor.App2.Views.FentetorMenueItem>().Select(m => m.MenuId).ToArray());

        [Fact]
        public void ZugangsdatenSpeichernUebertraegtStammdatenUndZeigtDasHauptmenue()
        {
            using (var u = new Umgebung())
            {
                u.Seite<EinstellungenSystemPage>();
                // A blank password keeps the settings page and stores no FirmenId, which still
                // reads 0.
                u.Anmelden(kennwort: " ");
                Assert.IsType<EinstellungenSystemPage>(u.Host.Auf(() => u.Host.App.MainPage));
                Assert.Equal(0, u.Host.Auf(() => u.Host.App.Konfig.Get(Konfig.FirmenId)));

                u.Anmelden();
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü nach der Übertragung");
                // Ausgabe shows that the transfer page was passed before the main menu appeared.
                Assert.Contains("Seite: DatenuebertragungPage", u.Ausgabe);
                var kennwort = u.Host.Auf(() => u.Host.App.Konfig.Get(Konfig.Kennwort));
                Assert.False(string.IsNullOrEmpty(kennwort));
                // The stored password is set, but it is not the text that was entered.
                Assert.NotEqual(Umgebung.Kennwort, kennwort);
                // Both sides are sorted, so only which entries exist is compared, not their order
                // in the menu.
                Assert.Equal(new[]
                {
                    EMenuId.Zeitbuchung, EMenuId.Feierabend, EMenuId.Formulare, EMenuId.Datenuebertragung, EMenuId.Materialbuchung,
                    EMenuId.Zeitdaten, EMenuId.Fotos, EMenuId.Urlaub, EMenuId.Handauftrag, EMenuId.Uebernachtungsbuchung,
                    EMenuId.Terminliste, EMenuId.Saldoliste, EMenuId.Anwesenheitsliste, EMenuId.Einstellungen, EMenuId.InfoSupport
                }.OrderBy(m => m), MenueEintraege(u).OrderBy(m => m));

                // The menu's Datenuebertragung page runs a transfer by hand and returns to the main menu.
                u.Menue(EMenuId.Datenuebertragung);
                u.Seite<DatenuebertragungPage>();
                // Done once the detail's current page is no longer DatenuebertragungPage.
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage main && !(main.Detail is NavigationPage n && n.CurrentPage is DatenuebertragungPage),
                    "Hauptmenü nach der Übertragung von Hand");
                Assert.Empty(u.Host.Meldungen);
            }
        }

        [Fact]
        public void FalschesKennwortFuehrtZurueckZuDenZugangsdaten()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden(kennwort: "falsch");
                u.WarteBis(() => u.Host.Meldungen.Count > 0, "Meldung");
                // Exactly one message, carrying the access-data error text, and then the settings
                // page again.
                Assert.Contains(Fentetor.Apps.Common.Resources.AppResourcesCommon.DatenuebertragungFehlerZugangsdaten, u.Host.Meldungen.Single());
                u.WarteBis(() => u.Host.App.MainPage is EinstellungenSystemPage, "Einstellungen nach der Meldung");
            }
        }

        [Fact]
        public void JederEintragDesHauptmenuesOeffnetSeineSeite()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü");
                // Each entry lists the page type names that count as opened, separated by spaces;
                // Zeitdaten counts on any of three pages.
                var erwartet = new (EMenuId, string)[]
                {
                    (EMenuId.Formulare, "FormularauswahlPage"), (EMenuId.Materialbuchung, "MaterialbuchungenListPage"),
                    (EMenuId.Zeitdaten, "DataLoadPage NoDataFoundPage ZeitdatenPage"), (EMenuId.Uebernachtungsbuchung, "UebernachtungslistePage"),
                    (EMenuId.Terminliste, "TerminlistePage"), (EMenuId.Saldoliste, "SaldolistePage"),
                    (EMenuId.Anwesenheitsliste, "AnwesenheitslistePage"), (EMenuId.Handauftrag, "HandauftragPage"),
                    (EMenuId.Fotos, "FotoListPage"), (EMenuId.Urlaub, "UrlaubListPage"),
                    (EMenuId.Einstellungen, "EinstellungenTabbedPage"), (EMenuId.InfoSupport, "InfoPage"), (EMenuId.Zeitbuchung, "ZeitbuchungPage")
                };
                foreach (var (eintrag, seite) in erwartet)
                {
                    u.Menue(eintrag);
                    // "is var name" binds the current page's type name so it can be checked
                    // against the split list.
                    u.WarteBis(() => ((NavigationPage)((MainNavigationPage)u.Host.App.MainPage).Detail).CurrentPage.GetType().Name is var name && seite.Split(' ').Contains(name), seite);
                    // No entry may raise a message.
                    Assert.Empty(u.Host.Meldungen);
                }
            }
        }
    }
}
