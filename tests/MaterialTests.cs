/*
 * Drives the app end to end through an Umgebung: signing in, opening pages from the main menu,
 * tapping toolbar items and list rows, and running a data transfer. It then checks the app's
 * database and what the server replacement received through Umgebung.Gehalten(). The private
 * helpers bundle these steps. Each helper touches pages and view models only inside u.Host.Auf,
 * and each step waits for the expected page or condition before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Fentetor.App2;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZXing.Mobile;

namespace Fentetor.Tests
{
    /// <summary>Manual orders and material bookings, from the main menu to the app's database and the server replacement.</summary>
    public class MaterialTests
    {
        /// <summary>
        /// Reads App's non-public static field _database by reflection; GetValue gets null as its
        /// target because the field is static.
        /// </summary>
        private static IDatabaseService Db() =>
            (IDatabaseService)typeof(App).GetField("_database", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Activate runs the item as a tap would; the block returns true only to give the lambda a
        /// result.
        /// </summary>
        private static void Tippe(Umgebung u, ToolbarItem item) => u.Host.Auf(() => { ((IMenuItemController)item).Activate(); return true; });

        /// <summary>The rows of a tree page's list (a ListView or a CollectionView below the search bar).</summary>
        private static List<T> Zeilen<T>(Page seite)
        {
            // Expects the page content to be a StackLayout with the list as its second child; any
            // other layout fails the casts.
            var liste = ((StackLayout)((ContentPage)seite).Content).Children[1];
            // A ListView is tried first; otherwise the child must be an ItemsView such as a
            // CollectionView. ToList copies the rows, so later changes to the source do not reach
            // the caller.
            return ((liste as ListView)?.ItemsSource ?? ((ItemsView)liste).ItemsSource).Cast<T>().ToList();
        }

        private static void Uebertragen(Umgebung u)
        {
            u.Menue(EMenuId.Datenuebertragung);
            u.Seite<DatenuebertragungPage>();
            // The transfer counts as done once the detail page is no longer DatenuebertragungPage.
            u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage m && !(((NavigationPage)m.Detail).CurrentPage is DatenuebertragungPage), "Übertragung beendet");
        }

        /// <summary>Taps a group or material of the material tree and returns the page that opens.</summary>
        private static Page Material(Umgebung u, string name)
        {
            var baum = (MaterialBaumPage)u.Host.Angezeigt;
            // Rows are matched by the end of their Bezeichnung, and First takes the earliest
            // match; the tap handler is called directly.
            u.Host.Auf(() => { baum.OnMaterialsbaumItemTapped(Zeilen<MaterialbaumItem>(baum).First(i => i.Bezeichnung.EndsWith(name))); return true; });
            // The next page is a MaterialBaumPage for a group or a MaterialBearbeitenPage for a
            // material, as the tests below use it.
            u.WarteBis(() => u.Host.Angezeigt != baum, name);
            return u.Host.Angezeigt;
        }

        /// <summary>Opens the order tree of the booking page and scans a code there.</summary>
        private static void AuftragScannen(Umgebung u, MaterialBearbeitenViewModel vm, string code)
        {
            u.Host.Auf(() => { vm.AuftragsbaumViewModel.AuftragAuswaehlenCommand.Execute(null); return true; });
            // Set before the toolbar item is tapped, so the scan that the tap starts gets this
            // code.
            MobileBarcodeScanner.NextResult = code;
            Tippe(u, u.Seite<AuftragsBaumPage>().ToolbarItems.Single());
        }

        /// <summary>Types into the page's number fields (quantity, price, discount) and taps Übernehmen.</summary>
        private static void Uebernehmen(Umgebung u, params string[] zahlen)
        {
            var seite = u.Seite<MaterialBearbeitenPage>();
            // Zip pairs the number fields in tree order with the given strings, so Uebernehmen(u,
            // "40") fills only the first field and leaves the rest as they were. Zip is lazy, and
            // ToList makes the assignments happen inside Auf.
            u.Host.Auf(() => Umgebung.Nachfahren(seite).OfType<NumericEntry>().Zip(zahlen, (feld, zahl) => feld.Text = zahl).ToList());
            Tippe(u, seite.ToolbarItems.Single());
        }

        /// <summary>
        /// Flattens the list's groups; Single throws unless exactly one booking carries the name.
        /// </summary>
        private static MaterialBearbeitenViewModel Zeile(Umgebung u, string material) =>
            u.Host.Auf(() => u.Host.App.MaterialbuchungenViewModel.Materialbuchungen.SelectMany(g => g).Single(m => m.Materialbezeichnung == material));

        /// <summary>Opens the manual order page from the menu, enters the name and taps Speichern.</summary>
        private static void HandauftragSpeichern(Umgebung u, string bezeichnung)
        {
            u.Menue(EMenuId.Handauftrag);
            var seite = u.Seite<HandauftragPage>();
            u.Host.Auf(() => u.Host.App.HandauftragViewModel.HandauftragBezeichnung = bezeichnung);
            Tippe(u, seite.ToolbarItems.Single());
        }

        /// <summary>
        /// The HandauftragsId of the order chosen for the time booking.
        /// </summary>
        private static Guid? Gewaehlt(Umgebung u) => u.Host.Auf(() => u.Host.App.ZeitbuchungViewModel.AuftragsbaumViewModel.GewaehlterAuftrag.HandauftragsId);

        [Fact]
        public void HandauftragWirdAngelegtFuerBuchungenGewaehltUndUebertragen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                // Six hex digits of a Guid keep the name distinct on each run.
                var name = "Baustelle " + Guid.NewGuid().ToString("N").Substring(0, 6);
                HandauftragSpeichern(u, " " + name + " ");
                u.Seite<ZeitbuchungPage>();
                var ha = u.Host.Auf(() => Db().GetHandauftraege().Single(h => h.Bezeichnung == name));
                // The name was stored without the spaces passed to HandauftragSpeichern, as new
                // and not yet transferred.
                Assert.Equal((name, false, Handauftragsstatus.Neu), (ha.Bezeichnung, ha.IstUebertragen, ha.Handauftragsstatus));

                // The time booking opens with it chosen; a material booking chooses it in the order tree.
                Assert.Equal(ha.Uuid, Gewaehlt(u));
                // A second new one is chosen in its place.
                HandauftragSpeichern(u, name + " B");
                u.Seite<ZeitbuchungPage>();
                Assert.Equal(u.Host.Auf(() => Db().GetHandauftraege().Single(h => h.Bezeichnung == name + " B").Uuid), Gewaehlt(u));
                u.Menue(EMenuId.Materialbuchung);
                // The toolbar items of the list and then of the tree lead to a booking page with
                // free text.
                Tippe(u, u.Seite<MaterialbuchungenListPage>().ToolbarItems.Single());
                Tippe(u, u.Seite<MaterialBaumPage>().ToolbarItems.Single());
                var vm = (MaterialBearbeitenViewModel)u.Seite<MaterialBearbeitenPage>().BindingContext;
                u.Host.Auf(() => { vm.Materialbezeichnung = "Schutt"; vm.Mengeneinheit = "kg"; vm.AuftragsbaumViewModel.AuftragAuswaehlenCommand.Execute(null); return true; });
                var baum = u.Seite<AuftragsBaumPage>();
                // The first manual order, not the B one chosen for the time booking, is tapped by
                // its index in the order tree.
                u.Host.Auf(() =>
                {
                    ((ListView)((StackLayout)baum.Content).Children[1]).NotifyRowTapped(Zeilen<AuftragsbaumItem>(baum).FindIndex(a => a.Bezeichnung == name), null);
                    return true;
                });
                Uebernehmen(u, "40");
                u.Seite<MaterialbuchungenListPage>();

                Uebertragen(u);
                // Gehalten holds what the server replacement received, grouped by kind; rows are
                // matched by their uuid as text.
                var gesendet = Umgebung.Gehalten()["handauftraege"].Single(h => (string)h["uuid"] == ha.Uuid.ToString());
                Assert.Equal((name, 2, 5), ((string)gesendet["bezeichnung"], (int)gesendet["syncstatusId"], (int)gesendet["mitarbeiterId"]));
                ha = u.Host.Auf(() => Db().GetHandauftragByUuid(ha.Uuid));
                // After the transfer, the local manual order is marked transferred with status
                // Uebernommen.
                Assert.Equal((true, Handauftragsstatus.Uebernommen), (ha.IstUebertragen, ha.Handauftragsstatus));
                // The material booking was sent with the manual order's uuid as handauftragsId.
                Assert.Contains(Umgebung.Gehalten()["materialbuchungen"], m => (string)m["handauftragsId"] == ha.Uuid.ToString() && (string)m["materialbezeichnung"] == "Schutt");
                Assert.Empty(u.Host.Meldungen);
            }
        }

        [Fact]
        public void HandauftragOhneNamenZuLangOderDoppeltWirdAbgewiesen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                // The cases run in order on the same database. The third stores the 250-character
                // name once trimmed, so the fourth, with that same name, is refused as a
                // duplicate; 251 characters are too long.
                var name = new string('x', 250);
                foreach (var (eingabe, meldung) in new[]
                {
                    ("   ", AppResources.HandauftragNameEingeben),
                    (name + "y", string.Format(AppResources.HandauftragNameZuLang, 1)),
                    (" " + name + " ", null),
                    (name, AppResources.HandauftragSchonVorhanden),
                })
                {
                    // Cleared so that Single sees only this attempt's message.
                    u.Host.Meldungen.Clear();
                    HandauftragSpeichern(u, eingabe);
                    if (meldung == null)
                    {
                        // An accepted name moves on to the time booking page.
                        u.Seite<ZeitbuchungPage>();
                    }
                    else
                    {
                        u.WarteBis(() => u.Host.Meldungen.Count > 0, meldung);
                        Assert.EndsWith(": " + meldung, u.Host.Meldungen.Single());
                    }
                }
                // Exactly one row carries the name, so the duplicate attempt stored nothing.
                Assert.Single(u.Host.Auf(() => Db().GetHandauftraege().ToList()), h => h.Bezeichnung == name);
            }
        }

        [Fact]
        public void MaterialWirdGebuchtBearbeitetGeloeschtUndUebertragen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.Menue(EMenuId.Materialbuchung);
                var liste = u.Seite<MaterialbuchungenListPage>();
                Tippe(u, liste.ToolbarItems.Single());
                u.Seite<MaterialBaumPage>();
                // Tapping the group opens its own tree page with the group's materials.
                var gruppe = (MaterialBaumPage)Material(u, "Elektro");

                // The info of a material shows its master data.
                var steckdose = u.Host.Auf(() => Zeilen<MaterialbaumItem>(gruppe).Single(i => i.Bezeichnung.EndsWith("Schukosteckdose")));
                // Materialinfo_Tapped is private, so it is called by reflection with a StackLayout
                // sender whose BindingContext is the material row.
                u.Host.Auf(() => typeof(MaterialBaumPage).GetMethod("Materialinfo_Tapped", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(gruppe, new object[] { new StackLayout { BindingContext = steckdose }, EventArgs.Empty }));
                Assert.Equal("M-0002", ((IMaterial)u.Seite<MaterialinfoPage>().BindingContext).Nummer);
                // Back to the group page before the material itself is tapped.
                u.Host.Auf(() => gruppe.Navigation.PopAsync());
                u.WarteBis(() => u.Host.Angezeigt == gruppe, "zurück zur Gruppe");

                // The booking page opens prefilled with the material's master data.
                var vm = (MaterialBearbeitenViewModel)Material(u, "Schukosteckdose").BindingContext;
                Assert.Equal(("Schukosteckdose", "M-0002", "Stk", 3.1m, true, true),
                    (vm.Materialbezeichnung, vm.Artikelnummer, vm.Mengeneinheit, vm.Einzelpreis, vm.HatVerkaufspreis, vm.HatRabattInProzent));
                AuftragScannen(u, vm, "A-1001");
                // Quantity, price and discount are written with a decimal comma: 3,20 is read back
                // further down as 3.2.
                Uebernehmen(u, "2,5", "3,20", "10");
                u.WarteBis(() => u.Host.Angezeigt == liste, "Liste");

                // A second booking, by free text in the tree's "+"; then edit the first and delete the second.
                Tippe(u, liste.ToolbarItems.Single());
                Tippe(u, u.Seite<MaterialBaumPage>().ToolbarItems.Single());
                var frei = (MaterialBearbeitenViewModel)u.Seite<MaterialBearbeitenPage>().BindingContext;
                u.Host.Auf(() => { frei.Materialbezeichnung = "Kabelbinder"; frei.Mengeneinheit = "Stk"; return true; });
                AuftragScannen(u, frei, "A-1002");
                Uebernehmen(u, "20");
                u.WarteBis(() => u.Host.Angezeigt == liste, "Liste");
                // Two groups, one per order, in this sequence after the second booking.
                Assert.Equal(new[] { "Müller GmbH / Neubau Elektro", "Müller GmbH / Wartung Heizung" },
                    u.Host.Auf(() => u.Host.App.MaterialbuchungenViewModel.Materialbuchungen.Select(g => g.Key).ToArray()));

                u.Host.Auf(() => { u.Host.App.MaterialbuchungenViewModel.BearbeitenCommand.Execute(Zeile(u, "Schukosteckdose")); return true; });
                // Only the quantity changes, to 3; price and discount keep 3,20 and 10, as the
                // stored row shows.
                Uebernehmen(u, "3");
                u.WarteBis(() => u.Host.Angezeigt == liste, "Liste");
                u.Host.Auf(() => { u.Host.App.MaterialbuchungenViewModel.LoeschenCommand.Execute(Zeile(u, "Kabelbinder")); return true; });
                // The deletion is awaited in the database before the single remaining row is read.
                u.WarteBis(() => Db().GetAlleMaterialbuchungenOhneFormular().Count() == 1, "gelöscht");
                var mb = u.Host.Auf(() => Db().GetAlleMaterialbuchungenOhneFormular().Single());
                Assert.Equal((1001, null, 2, 3m, "Stk", 3.2m, 10m), (mb.AuftragsId, mb.HandauftragsId, mb.MaterialId, mb.Menge, mb.Einheit, mb.Einkaufspreis, mb.RabattInProzent));
                // Before the transfer, the edited booking is not yet marked transferred.
                Assert.False(Zeile(u, "Schukosteckdose").IstUebertragen);

                Uebertragen(u);
                var gesendet = (JObject)Umgebung.Gehalten()["materialbuchungen"].Single(m => (string)m["uuid"] == mb.Id.ToString());
                // A booking on a regular order is sent with handauftragsId null.
                Assert.Equal((1001, null, 5, 3m, 3.2m, 10m), ((int)gesendet["auftragsId"], (string)gesendet["handauftragsId"], (int)gesendet["erfasserId"],
                    (decimal)gesendet["menge"], (decimal)gesendet["einkaufspreis"], (decimal)gesendet["rabattInProzent"]));
                // The deleted booking is not sent.
                Assert.DoesNotContain(Umgebung.Gehalten()["materialbuchungen"], m => (string)m["materialbezeichnung"] == "Kabelbinder");

                // Transferred bookings are marked so in the list and can no longer be opened.
                u.Menue(EMenuId.Materialbuchung);
                liste = u.Seite<MaterialbuchungenListPage>();
                Assert.True(Zeile(u, "Schukosteckdose").IstUebertragen);
                u.Host.Auf(() => { u.Host.App.MaterialbuchungenViewModel.BearbeitenCommand.Execute(Zeile(u, "Schukosteckdose")); return true; });
                // A transferred booking does not open: the list stays shown and exactly one
                // message appears.
                Assert.Same(liste, u.Host.Angezeigt);
                Assert.Equal(new[] { AppResources.PopupMaterialbuchungLoeschen + ": " + AppResources.MaterialbuchungLoeschen }, u.Host.Meldungen);
            }
        }

        [Fact]
        public void MaterialbuchungOhneAuftragMengeOderBezeichnungWirdAbgewiesen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.Menue(EMenuId.Materialbuchung);
                Tippe(u, u.Seite<MaterialbuchungenListPage>().ToolbarItems.Single());
                Tippe(u, u.Seite<MaterialBaumPage>().ToolbarItems.Single());
                var vm = (MaterialBearbeitenViewModel)u.Seite<MaterialBearbeitenPage>().BindingContext;
                // Only the unit is set; the name stays empty for the last case below.
                u.Host.Auf(() => vm.Mengeneinheit = "Stk");

                // An unknown code finds no order.
                AuftragScannen(u, vm, "X-9");
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "Meldung zum Scan");
                // The message quotes the scanned code; the order tree page is then popped to
                // return to the booking page.
                Assert.Contains(AppResourcesCommon.ScanKeinAuftragGefunden + " 'X-9'", u.Host.Meldungen[0]);
                u.Host.Auf(() => u.Host.Angezeigt.Navigation.PopAsync());
                u.Seite<MaterialBearbeitenPage>();

                // The cases share the page and run in order. First no order is set. Then A-1001 is
                // scanned but the quantity is 0. Then the order stays and quantity 1 leaves only
                // the missing name.
                foreach (var (code, menge, meldung) in new[]
                {
                    (null, "1", AppResourcesCommon.AuftragNichtAngegeben),
                    ("A-1001", "0", AppResources.FormularFehlerKeineMenge),
                    (null, "1", AppResources.FormularFehlerKeineMaterialbezeichnung),
                })
                {
                    if (code != null)
                    {
                        AuftragScannen(u, vm, code);
                    }
                    // Cleared after the scan, so only the message from Übernehmen is checked.
                    u.Host.Meldungen.Clear();
                    Uebernehmen(u, menge);
                    u.WarteBis(() => u.Host.Meldungen.Count > 0, meldung);
                    Assert.EndsWith(": " + meldung, u.Host.Meldungen.Single());
                }
                // None of the refused attempts stored a booking.
                Assert.Empty(u.Host.Auf(() => Db().GetAlleMaterialbuchungenOhneFormular()));
            }
        }
    }
}
