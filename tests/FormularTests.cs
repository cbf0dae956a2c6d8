/*
 * The tests drive the app's pages much as a user would. Every access to a page goes through
 * u.Host.Auf, whose lambda returns a value (true where none is needed), and u.WarteBis waits for a
 * condition or fails with the given text. The template's script is played by Skript, which posts
 * its messages to the form page's HybridWebView. A typical run logs in and opens a form for order
 * 1001, then fills the time or material table and confirms it with TabelleFertig. Abschliessen
 * then waits until the send time stored in the app database changes. Results are checked both in
 * that database, opened through Datenbank, and in what the server holds, found through Gehalten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Fentetor.App2.Controls;
using Fentetor.App2.Models;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NodaTime;
using Xamarin.Forms;
using Xunit;
using AppResources = Fentetor.App2.Resources.AppResources;

namespace Fentetor.Tests
{
    /// <summary>
    /// Forms: an order and a template chosen, time and material rows, interim states, finishing and
    /// sending. The template's script does not run here (no web view), so the messages it would send
    /// (its buttons, its check of the rows, its data on "Abschliessen") go to HybridWebView.MessageReceived.
    /// </summary>
    public class FormularTests
    {
        /// <summary>
        /// The table payload of "zeiteneingabeCallback": table id 1, and every column as an object
        /// whose name and label are the same.
        /// </summary>
        private static readonly object ZeitenTabelle = new
        {
            TabellenId = 1,
            Spalten = new[] { "Datum", "Mitarbeiter", "Von", "Bis", "Pause" }.Select(n => new { name = n, label = n })
        };

        /// <summary>
        /// Same shape for "materialeingabeCallback", table id 2, with the material columns.
        /// </summary>
        private static readonly object MaterialTabelle = new
        {
            TabellenId = 2,
            Spalten = new[] { "Menge", "Mengeneinheit", "Material", "Artikelnummer" }.Select(n => new { name = n, label = n })
        };

        [Fact]
        public void FormularMitZeitenUndMaterialZwischenspeichernUndAbschliessenSendetEsAnDenServer()
        {
            using (var u = new Umgebung())
            {
                // Logs in and runs the first transfer, so the form templates are in place.
                Anmelden(u);
                var formular = FormularOeffnen(u, "Arbeitsbericht");

                // The template's "Zeiten" button; a row by hand, for the user (preselected).
                var zeiten = ZeitenOeffnen(u, formular);
                // With no employee picked, the new row is for the logged-in user.
                var zeile = ZeileHinzufuegen(u, zeiten);
                // From 07:30 to 12:00 with a 30-minute pause: 270 minutes minus 30 gives the 240
                // checked below.
                Uhrzeiten(u, zeile, new TimeSpan(7, 30, 0), new TimeSpan(12, 0, 0), new TimeSpan(0, 30, 0));
                Klicke(u, zeile, "Übernehmen");
                TabelleFertig(u, formular, u.Seite<FormularZeiteneingabePage>(), "zeiteneingabeCheckedCallback");

                // The template's "Material" button; a material of the master data.
                var material = MaterialOeffnen(u, formular);
                // The "+" toolbar item has no text and is found by its icon file.
                Werkzeug(u, material, t => ((FileImageSource)t.IconImageSource)?.File == "button_plus_weiss.png");
                Baum(u, u.Seite<MaterialBaumPage>(), "Elektro");
                // Waits until the tree has opened the Elektro group and shows the socket.
                u.WarteBis(() => u.Host.Angezeigt is MaterialBaumPage b && Materialien(b).Any(m => m.Bezeichnung.EndsWith("Schukosteckdose")), "Gruppe Elektro");
                Baum(u, (MaterialBaumPage)u.Host.Angezeigt, "Schukosteckdose");
                var position = u.Seite<FormularMaterialBearbeitenPage>();
                // Enters quantity 3 in the first Entry and presses the page's only button.
                u.Host.Auf(() => { Umgebung.Nachfahren(position).OfType<Entry>().First().Text = "3"; Umgebung.Nachfahren(position).OfType<Button>().Single().SendClicked(); return true; });
                TabelleFertig(u, formular, u.Seite<FormularMaterialeingabePage>(), "materialeingabeCheckedCallback");

                // Saved for later and opened again from the list.
                Werkzeug(u, formular, "Speichern");
                var auswahl = u.Seite<FormularauswahlPage>();
                // Zwischenstaende is null until the list has loaded, hence the "?.".
                u.WarteBis(() => ((FormularauswahlViewModel)auswahl.BindingContext).Zwischenstaende?.Count == 1, "Zwischenstand in der Liste");
                // The log length before the tap, so that only output written after it is searched.
                var vorher = u.Ausgabe.Length;
                u.Host.Auf(() => { Tippe(Zwischenstand(auswahl)); return true; });
                // The page restores the interim state under the wait popup.
                u.WarteBis(() => u.Ausgabe.Substring(vorher).Contains("Seite: WartePopupPage") && u.Host.Angezeigt is FormularPage, "Zwischenstand wiederhergestellt");
                Abschliessen(u, (FormularPage)u.Host.Angezeigt, "Verteilung EG");

                using (var db = Datenbank(u))
                {
                    var f = db.GetAlleFormulare().Single();
                    // Order, Erfasser 5 and the project text given to Abschliessen.
                    Assert.Equal((1001, 5, "Verteilung EG"), (f.AuftragsId, f.ErfasserId.Value, f.Projekt));
                    // The single row: Hoffmann, from 07:30, 240 minutes of work and a 30-minute
                    // pause.
                    Assert.Equal(("Hoffmann, Lukas", new LocalTime(7, 30), 240L, 30L), f.Zeitbuchungen.Select(z => (z.MitarbeiterVollerName, z.Von.Value,
                        (long)z.Dauer.ToDuration().TotalMinutes, (long)z.Pause.ToDuration().TotalMinutes)).Single());
                    // The socket with article number M-0002, three pieces.
                    Assert.Equal(("Schukosteckdose", "M-0002", 3m, "Stk"), f.Materialbuchungen.Select(m => (m.Materialbezeichnung, m.Artikelnummer, m.Menge, m.Einheit)).Single());
                    // Finishing removes the interim state it was restored from.
                    Assert.Empty(db.GetAlleFormularzwischenstaende());
                    var pdf = File.ReadAllBytes(Path.Combine(u.Datenordner, "extern", "FentetorApp2Medien", f.Dateiname));
                    // The stored file begins with the PDF signature.
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf));

                    // The server's copy, found by the form's Id, carries the same order, file
                    // name, duration and quantity.
                    var gesendet = Gehalten(u, "formulare", f.Id);
                    Assert.Equal((1001, f.Dateiname, 240, 3m), ((int)gesendet["auftragsId"], (string)gesendet["dateiname"],
                        (int)gesendet["zeitbuchungen"].Single()["dauerMinuten"], (decimal)gesendet["materialbuchungen"].Single()["menge"]));
                    // The PDF travels base64-encoded and must match the local file byte for byte.
                    Assert.Equal(pdf, Convert.FromBase64String((string)gesendet["pdf"]));
                }
                // No popup appeared in the whole run.
                Assert.Empty(u.Host.Meldungen);
            }
        }

        [Fact]
        public void ZeitenzeilenAusGebuchterZeitUndVonHandGeltenJeAusgewaehltemMitarbeiter()
        {
            using (var u = new Umgebung())
            {
                Anmelden(u);
                // Local date of the app's own notion of now.
                var heute = CommonFunctions.GetNow().Date;
                using (var db = Datenbank(u))
                {
                    // A booked hour, 06:00 to 07:00 today, for user 5 on order 1001.
                    // GebuchteZeitUebernehmen takes it over.
                    db.StoreZeitbuchungen(new[] { db.CreateZeitbuchung(Guid.NewGuid(), (AuftragId?)1001, null, new LeistungId(1), (RessourceId)5, (RessourceId)5, "", "Neubau Elektro", null,
                        "Montage", "", null, null, Ortszeit(heute, 6), Ortszeit(heute, 7), new NichtErfassteGeoposition(), new NichtErfassteGeoposition(), false, true, EZeitbuchungStatus.Normal, false, null) });
                }
                var formular = FormularOeffnen(u, "Arbeitsbericht");
                var zeiten = ZeitenOeffnen(u, formular);

                // The booked time, picked on the time data page, becomes a row.
                void GebuchteZeitUebernehmen()
                {
                    // Opens the time data page, taps its first booking and takes it over with the
                    // "Uebernehmen" toolbar item.
                    u.Host.Auf(() => { zeiten.FindByName<Button>("ZeitdatenButton").SendClicked(); return true; });
                    var zeitdaten = u.Seite<ZeitdatenPage>();
                    u.Host.Auf(() =>
                    {
                        zeitdaten.FindByName<ListView>("AlleZeitbuchungenLv").NotifyRowTapped(0, 0, null);
                        ((IMenuItemController)zeitdaten.FindByName<ToolbarItem>("Uebernehmen")).Activate();
                        return true;
                    });
                    u.Seite<FormularZeiteneingabePage>();
                }
                GebuchteZeitUebernehmen();

                // A row by hand starts where the last one ended; a pause longer than its time is refused.
                var zeile = ZeileHinzufuegen(u, zeiten);
                // The row by hand starts at 07:00, the end of the booked row.
                Assert.Equal(new TimeSpan(7, 0, 0), u.Host.Auf(() => Umgebung.Nachfahren(zeile).OfType<TimePicker>().First().Time));
                // From 07:00 to 08:00 a pause of 1:30 exceeds the 60-minute span and is refused.
                Uhrzeiten(u, zeile, null, new TimeSpan(8, 0, 0), new TimeSpan(1, 30, 0));
                Klicke(u, zeile, "Übernehmen");
                u.WarteBis(() => u.Host.Meldungen.Contains($"{AppResourcesCommon.PopupHinweis}: {AppResources.FormularFehlerPauseLaenge}"), "Hinweis Pause");
                // After the refusal the row page stays open.
                Assert.Same(zeile, u.Host.Angezeigt);
                // A 15-minute pause, which leaves 45 minutes of work.
                Uhrzeiten(u, zeile, null, null, new TimeSpan(0, 15, 0));
                // Max Mustermann worked with the user on this row.
                u.Host.Auf(() => { Tippe(Umgebung.Nachfahren(zeile).OfType<View>().First(v => v.GestureRecognizers.Any())); return true; });
                var mitarbeiter = u.Seite<MitarbeiterAuswahlPage>();
                // Employee 1 is the Max Mustermann of the fixture.
                Zeile<FormularMitarbeiterModel>(u, mitarbeiter, m => m.MitarbeiterId == 1);
                u.Host.Auf(() => { Umgebung.Nachfahren(mitarbeiter).OfType<Button>().Single().SendClicked(); return true; });
                u.WarteBis(() => u.Host.Angezeigt == zeile, "Zeile nach der Mitarbeiterauswahl");
                Klicke(u, zeile, "Übernehmen");
                u.Seite<FormularZeiteneingabePage>();

                // The booked row, deleted and taken over again, is numbered after the row by hand.
                u.Host.Auf(() =>
                {
                    // The trash button of the first row, the booked one. Its confirmation popup
                    // shows up in Meldungen at the end.
                    var zelle = ((ViewCell)((ITemplatedItemsView<Cell>)Liste(zeiten)).TemplatedItems[0]).View;
                    Umgebung.Nachfahren(zelle).OfType<Button>().Single(b => ((FileImageSource)b.ImageSource).File == "button_muelleimer").SendClicked();
                    return true;
                });
                u.WarteBis(() => u.Host.Auf(() => Liste(zeiten).ItemsSource.Cast<object>().Count()) == 1, "Zeile gelöscht");
                GebuchteZeitUebernehmen();
                // The booked row was 1 and the row by hand 2. Taken over again after the delete,
                // the booked row gets 3, not the freed 1.
                Assert.Equal(new[] { 2, 3 }, u.Host.Auf(() => Liste(zeiten).ItemsSource.Cast<FormularZeitenzeileEditModel>().Select(z => z.PosNr).ToList()));

                // Moved up, the row by hand stays itself when the booked row below it is edited.
                u.Host.Auf(() =>
                {
                    // Presses the up arrow of the second row.
                    var zelle = ((ViewCell)((ITemplatedItemsView<Cell>)Liste(zeiten)).TemplatedItems[1]).View;
                    Umgebung.Nachfahren(zelle).OfType<Button>().Single(b => ((FileImageSource)b.ImageSource).File == "button_pfeil_hoch").SendClicked();
                    return true;
                });
                // Opens the booked row, the one with a ZeitbuchungsId, and takes it over
                // unchanged.
                Zeile<FormularZeitenzeileEditModel>(u, zeiten, z => z.ZeitbuchungsId != null);
                Klicke(u, u.Seite<FormularZeitenBearbeitenPage>(), "Übernehmen");
                TabelleFertig(u, formular, u.Seite<FormularZeiteneingabePage>(), "zeiteneingabeCheckedCallback");
                Abschliessen(u, formular, "");

                using (var db = Datenbank(u))
                {
                    // The booked hour stays with the user. The row by hand yields one booking of
                    // 07:00 and 45 minutes for each selected person: the user and Max Mustermann.
                    Assert.Equal(new[] { ("Hoffmann, Lukas", new LocalTime(6, 0), 60.0), ("Hoffmann, Lukas", new LocalTime(7, 0), 45.0), ("Mustermann, Max", new LocalTime(7, 0), 45.0) },
                        db.GetAlleFormulare().Single().Zeitbuchungen.Select(z => (z.MitarbeiterVollerName, z.Von.Value, z.Dauer.ToDuration().TotalMinutes))
                            .OrderBy(z => z.Value).ThenBy(z => z.MitarbeiterVollerName));
                }
                // Exactly two popups, in this order: the pause hint and the question before the
                // delete.
                Assert.Equal(new[] { $"{AppResourcesCommon.PopupHinweis}: {AppResources.FormularFehlerPauseLaenge}", $"{AppResourcesCommon.PopupBestaetigen}: {AppResources.FormularZeitenZeileLoeschen}" }, u.Host.Meldungen);
            }
        }

        [Fact]
        public void MaterialzeilenUebernehmenBuchungenDesAuftragsUndNeueBrauchenEineEinheit()
        {
            using (var u = new Umgebung())
            {
                Anmelden(u);
                // Gips on the form's order 1001, and a second booking on order 1002.
                var gips = Materialbuchung(u, 1001, 2m);
                var andere = Materialbuchung(u, 1002, 5m);
                var formular = FormularOeffnen(u, "Arbeitsbericht");
                var material = MaterialOeffnen(u, formular);

                // Only the order's own bookings without a form are offered for taking over.
                Werkzeug(u, material, t => t.StyleId == "MaterialUbernahmeButton");
                var uebernahme = u.Seite<FormularMaterialbuchungUebernahmePage>();
                u.Host.Auf(() =>
                {
                    var angeboten = ((FormularMaterialbuchungenUebernehmenViewModel)uebernahme.BindingContext).Materialbuchungen.SelectMany(g => g).ToList();
                    // Only the booking of order 1001 is offered; the one of order 1002 is not.
                    Assert.Equal(new[] { gips }, angeboten.Select(m => m.Id));
                    angeboten.Single().Ausgewaehlt = true;
                    ((IMenuItemController)uebernahme.ToolbarItems.Single()).Activate();
                    return true;
                });
                u.Seite<FormularMaterialeingabePage>();
                // The line taken over has no discount and is priced in full: 2 kg at 1.20.
                var preise = u.Host.Auf(() => JObject.Parse(((FormularMaterialeingabeViewModel)material.BindingContext).GetDatenJson())
                    .Descendants().OfType<JProperty>().Where(p => p.Name == "Gesamtpreis").Select(p => (decimal?)p.Value).ToList());
                // 2 kg at 1.20 gives 2.40.
                Assert.Equal(new decimal?[] { 2.4m }, preise);

                // A line by hand (the tree's "+") is refused without a unit.
                Werkzeug(u, material, t => ((FileImageSource)t.IconImageSource)?.File == "button_plus_weiss.png");
                var baum = u.Seite<MaterialBaumPage>();
                // The tree's single toolbar item opens an empty position.
                u.Host.Auf(() => { ((IMenuItemController)baum.ToolbarItems.Single()).Activate(); return true; });
                var position = u.Seite<FormularMaterialBearbeitenPage>();
                u.Host.Auf(() =>
                {
                    var felder = Umgebung.Nachfahren(position).OfType<Entry>().ToList();
                    // Quantity 4 and the name Kabelbinder, but no unit yet.
                    felder[0].Text = "4";
                    felder[1].Text = "Kabelbinder";
                    Umgebung.Nachfahren(position).OfType<Button>().Single().SendClicked();
                    return true;
                });
                u.WarteBis(() => u.Host.Meldungen.Contains($"{AppResourcesCommon.PopupHinweis}: {AppResources.FormularFehlerKeineEinheit}"), "Hinweis Einheit");
                // With the unit "Stk" picked, the same button now takes the position.
                u.Host.Auf(() => { Umgebung.Nachfahren(position).OfType<Picker>().Single().SelectedItem = "Stk"; Umgebung.Nachfahren(position).OfType<Button>().Single().SendClicked(); return true; });
                TabelleFertig(u, formular, u.Seite<FormularMaterialeingabePage>(), "materialeingabeCheckedCallback");
                Abschliessen(u, formular, "");

                using (var db = Datenbank(u))
                {
                    var f = db.GetAlleFormulare().Single();
                    Assert.Equal(new[] { ("Gips", 2m, "kg"), ("Kabelbinder", 4m, "Stk") },
                        f.Materialbuchungen.Select(m => (m.Materialbezeichnung, m.Menge, m.Einheit)).OrderBy(m => m.Materialbezeichnung));
                    // The booking taken over keeps its own Id inside the form.
                    Assert.Contains(gips, f.Materialbuchungen.Select(m => m.Id));
                    // Only the booking of order 1002 stays without a form.
                    Assert.Equal(new[] { andere }, db.GetAlleMaterialbuchungenOhneFormular().Select(m => m.Id));
                }
                // The only popup is the hint about the missing unit.
                Assert.Single(u.Host.Meldungen);
            }
        }

        [Fact]
        public void NurWasSeitDerLetztenSendungNeuIstGehtMitEinVerworfenerZwischenstandNie()
        {
            using (var u = new Umgebung())
            {
                Anmelden(u);
                // An interim state discarded from the list: asked first, kept when cancelled.
                Werkzeug(u, FormularOeffnen(u, "Abnahmeprotokoll"), "Speichern");
                var auswahl = u.Seite<FormularauswahlPage>();
                var zwischenstaende = (FormularauswahlViewModel)auswahl.BindingContext;
                u.WarteBis(() => zwischenstaende.Zwischenstaende?.Count == 1, "Zwischenstand in der Liste");
                // Bestaetigen answers the question before the discard: false cancels.
                u.Host.Bestaetigen = a => false;
                // The row's image is the discard control, and tapping it asks first.
                u.Host.Auf(() => { Tippe(Umgebung.Nachfahren(Zwischenstand(auswahl)).OfType<Image>().Single()); return true; });
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "Rückfrage");
                // Cancelled, so the interim state is still there.
                Assert.Single(zwischenstaende.Zwischenstaende);
                u.Host.Bestaetigen = a => true;
                u.Host.Auf(() => { Tippe(Umgebung.Nachfahren(Zwischenstand(auswahl)).OfType<Image>().Single()); return true; });
                u.WarteBis(() => zwischenstaende.Zwischenstaende.Count == 0, "Zwischenstand verworfen");

                // A finished form goes with the transfer its finishing starts, and with no later one.
                Abschliessen(u, FormularOeffnen(u, "Abnahmeprotokoll"), "");
                var gesendet = Gesendet(u);
                Uebertragen(u);
                // Nothing new since then, so a transfer by hand leaves the send time as it was.
                Assert.Equal(gesendet, Gesendet(u));

                // A material booking changed since then goes with the next transfer.
                var neu = Materialbuchung(u, 1001, 1m);
                Uebertragen(u);
                Assert.True(Gesendet(u) > gesendet);
                Assert.NotNull(Gehalten(u, "materialbuchungen", neu));
                using (var db = Datenbank(u))
                {
                    // The form sent earlier is still held on the server.
                    Assert.NotNull(Gehalten(u, "formulare", db.GetAlleFormulare().Single().Id));
                }
                // The two popups are the two questions before the discard.
                Assert.Equal(2, u.Host.Meldungen.Count);
            }
        }

        private static void Anmelden(Umgebung u)
        {
            u.Anmelden();
            // The first transfer brings FeatureFormular, so the templates come with the next one, run by hand.
            u.Menue(EMenuId.Datenuebertragung);
            // The app is back on the time booking page once the transfer by hand has ended.
            u.WarteBis(() => u.Host.Angezeigt is ZeitbuchungPage, "Hauptmenü nach der Übertragung von Hand");
        }

        /// <summary>A transfer run by hand from the menu, until its page has closed.</summary>
        private static void Uebertragen(Umgebung u)
        {
            // The log length before the transfer, so that only newer output counts.
            var vorher = u.Ausgabe.Length;
            u.Menue(EMenuId.Datenuebertragung);
            // The page must have appeared in the log and must no longer be the one shown. A check
            // of the shown page alone could pass before the transfer starts.
            u.WarteBis(() => u.Ausgabe.Substring(vorher).Contains("Seite: DatenuebertragungPage") && !(u.Host.Angezeigt is DatenuebertragungPage), "Übertragung von Hand");
        }

        /// <summary>A material booking without a form (as the material job stores one): 'menge' kg Gips on the order.</summary>
        private static Guid Materialbuchung(Umgebung u, int auftragsId, decimal menge)
        {
            // The Id is returned so that tests can find the booking in forms and in what the
            // server holds.
            var id = Guid.NewGuid();
            using (var db = Datenbank(u))
            {
                db.StoreMaterialbuchung(new Materialbuchung(id, null, auftragsId, null, 5, 4, "Gips", "M-0004", 3, "kg", menge, 1.2m, 2.5m, null, SystemClock.Instance.GetCurrentInstant()));
            }
            return id;
        }

        /// <summary>
        /// InZoneLeniently maps a local time skipped or doubled by a clock change to an instant
        /// instead of throwing.
        /// </summary>
        private static ZonedDateTime Ortszeit(LocalDate tag, int stunde) =>
            tag.At(new LocalTime(stunde, 0)).InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault());

        /// <summary>The form page for order 1001 (folder Müller GmbH), as chosen on FormularauswahlPage (unless still chosen).</summary>
        private static FormularPage FormularOeffnen(Umgebung u, string titel)
        {
            u.Menue(EMenuId.Formulare);
            var auswahl = u.Seite<FormularauswahlPage>();
            var vm = (FormularauswahlViewModel)auswahl.BindingContext;
            // The order is chosen only when none is chosen yet, so a second call keeps order 1001.
            if (u.Host.Auf(() => vm.AuftragsBaumViewModel.GewaehlterAuftrag) == null)
            {
                u.Host.Auf(() => { Umgebung.Nachfahren(auswahl).OfType<AuftragAuswahlControl>().Single().AuftragAuswaehlenCommand.Execute(null); return true; });
                // Tapping folder 100 lists its orders in the same tree page.
                Zeile<AuftragsbaumItem>(u, u.Seite<AuftragsBaumPage>(), a => a.AuftragsId == 100);
                // Waits until the list holds only orders and no folders.
                u.WarteBis(() => u.Host.Angezeigt is AuftragsBaumPage p && Liste(p).ItemsSource.Cast<AuftragsbaumItem>().All(a => !a.IstOrdner), "Aufträge des Ordners");
                Zeile<AuftragsbaumItem>(u, (AuftragsBaumPage)u.Host.Angezeigt, a => a.AuftragsId == 1001);
                u.Seite<FormularauswahlPage>();
            }
            // The template is changed only when another one is chosen.
            if (u.Host.Auf(() => vm.GewaehltesFormularText) != titel)
            {
                // The first tappable child of the page's scroll content opens the template list.
                u.Host.Auf(() => { Tippe(((StackLayout)((ScrollView)auswahl.Content).Content).Children.First(v => v.GestureRecognizers.Any())); return true; });
                Zeile<IRessourcendatei>(u, u.Seite<FormularListPage>(), d => d.Titel == titel);
                u.Seite<FormularauswahlPage>();
            }
            // The page's only button opens the form with the chosen order and template.
            u.Host.Auf(() => { Umgebung.Nachfahren(auswahl).OfType<Button>().Single().SendClicked(); return true; });
            return u.Seite<FormularPage>();
        }

        private static FormularZeiteneingabePage ZeitenOeffnen(Umgebung u, FormularPage formular)
        {
            Skript(u, formular, "zeiteneingabeCallback", ZeitenTabelle);
            return u.Seite<FormularZeiteneingabePage>();
        }

        private static FormularMaterialeingabePage MaterialOeffnen(Umgebung u, FormularPage formular)
        {
            Skript(u, formular, "materialeingabeCallback", MaterialTabelle);
            return u.Seite<FormularMaterialeingabePage>();
        }

        private static FormularZeitenBearbeitenPage ZeileHinzufuegen(Umgebung u, FormularZeiteneingabePage zeiten)
        {
            // "HinzufuegenButton" opens an empty row page.
            u.Host.Auf(() => { zeiten.FindByName<Button>("HinzufuegenButton").SendClicked(); return true; });
            return u.Seite<FormularZeitenBearbeitenPage>();
        }

        /// <summary>Von, Bis and Pause as picked; null leaves a picker as it is.</summary>
        private static void Uhrzeiten(Umgebung u, FormularZeitenBearbeitenPage zeile, params TimeSpan?[] zeiten) => u.Host.Auf(() =>
        {
            // The pickers in page order: Von, Bis, Pause. Fewer values leave the later pickers as
            // they are.
            var picker = Umgebung.Nachfahren(zeile).OfType<TimePicker>().ToList();
            for (var i = 0; i < zeiten.Length; i++)
            {
                picker[i].Time = zeiten[i] ?? picker[i].Time;
            }
            return true;
        });

        /// <summary>"Fertig" on a table page; the template takes the rows and reports them correct.</summary>
        private static void TabelleFertig(Umgebung u, FormularPage formular, Page tabelle, string geprueft)
        {
            // The last toolbar item is "Fertig". The script's check callback then comes with empty
            // data, and the page returns to the form.
            u.Host.Auf(() => { ((IMenuItemController)tabelle.ToolbarItems.Last()).Activate(); return true; });
            Skript(u, formular, geprueft, "");
            u.WarteBis(() => u.Host.Angezeigt == formular, "Formular nach der Tabelle");
        }

        /// <summary>
        /// "Abschliessen": the toolbar asks the template, whose script answers with the form's data; then the
        /// transfer that finishing starts runs until it has sent the form and ended.
        /// </summary>
        private static void Abschliessen(Umgebung u, FormularPage formular, string projekt)
        {
            // The send time from before; the wait below ends once it has changed.
            var gesendet = Gesendet(u);
            Werkzeug(u, formular, "Abschliessen");
            // The script's answer carries the form's data, with sending to the time server on and
            // mail off. The project text is passed through.
            Skript(u, formular, "abschliessenCallback", new
            {
                sendeMail = false, sendeAnZeitserver = true, alsHtml = false, dateinamePraefix = "Arbeitsbericht", formularvorlageId = "6f1c2a3e-0b7d-4c55-9a1e-2d7f0c3b4a01",
                formulartyp = 1, adresse = "", projekt, leistungsdatum = "", leistungsinfo = "", belegnummer = ""
            });
            u.WarteBis(() => u.Host.Angezeigt is FormularauswahlPage, "Formularauswahl nach dem Abschluss");
            // A SyncText of " " is taken as the transfer having ended.
            u.WarteBis(() => Gesendet(u) != gesendet && u.Host.App.DatenuebertragungViewModel.SyncText == " ", "Übertragung nach dem Abschluss");
        }

        /// <summary>When input data (forms, material bookings) were last sent.</summary>
        private static Instant Gesendet(Umgebung u)
        {
            using (var db = Datenbank(u))
            {
                // GetAbgleichzeitpunktOrDefault gives a default instant before the first send.
                return db.GetAbgleichzeitpunktOrDefault(Abgleichtyp.EingabedatenSenden);
            }
        }

        private static void Skript(Umgebung u, FormularPage formular, string aktion, object daten) =>
            u.Host.Auf(() => { ((HybridWebView)formular.Content).MessageReceived(JsonConvert.SerializeObject(new { a = aktion, d = daten, c = 0 })); return true; });

        private static void Werkzeug(Umgebung u, Page seite, string text) => Werkzeug(u, seite, t => t.Text == text);

        /// <summary>
        /// Single throws unless exactly one toolbar item matches, so a wrong selector fails at
        /// once.
        /// </summary>
        private static void Werkzeug(Umgebung u, Page seite, Func<ToolbarItem, bool> welches) =>
            u.Host.Auf(() => { ((IMenuItemController)seite.ToolbarItems.Single(welches)).Activate(); return true; });

        private static void Klicke(Umgebung u, Page seite, string text) =>
            u.Host.Auf(() => { Umgebung.Nachfahren(seite).OfType<Button>().Single(b => b.Text == text).SendClicked(); return true; });

        private static void Zeile<T>(Umgebung u, Page seite, Func<T, bool> welche) => u.Host.Auf(() =>
        {
            var liste = Liste(seite);
            // Taps the row at the index of the first item that matches in ItemsSource.
            liste.NotifyRowTapped(liste.ItemsSource.Cast<T>().ToList().FindIndex(e => welche(e)), null);
            return true;
        });

        private static void Baum(Umgebung u, MaterialBaumPage seite, string bezeichnung) =>
            u.Host.Auf(() => { seite.OnMaterialsbaumItemTapped(Materialien(seite).Single(m => m.Bezeichnung.EndsWith(bezeichnung))); return true; });

        private static IEnumerable<MaterialbaumItem> Materialien(MaterialBaumPage seite) =>
            Umgebung.Nachfahren(seite).OfType<CollectionView>().Single().ItemsSource.Cast<MaterialbaumItem>();

        /// <summary>The first row of the interim states on FormularauswahlPage.</summary>
        private static View Zwischenstand(FormularauswahlPage auswahl) =>
            ((ViewCell)((ITemplatedItemsView<Cell>)Umgebung.Nachfahren(auswahl).OfType<ListView>().Single(l => l.HasUnevenRows)).TemplatedItems[0]).View;

        private static ListView Liste(Page seite) => Umgebung.Nachfahren(seite).OfType<ListView>().First();

        private static void Tippe(View v)
        {
            // Fires every tap recognizer of the view.
            foreach (var t in v.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                t.SendTapped(v);
            }
        }

        /// <summary>The app's database, opened beside the app.</summary>
        private static Database Datenbank(Umgebung u) =>
            new Database(new SQLite.SQLiteConnection(u.Datenbankdatei), new Logger(null, null, "logs"));

        /// <summary>The entry with the uuid in a list of what the server holds (GET /test/gehalten), or null.</summary>
        private static JObject Gehalten(Umgebung u, string liste, Guid uuid)
        {
            // Looks up the entry by uuid in one list of the server's holdings; it is null if the
            // server holds none.
            return Umgebung.Gehalten()[liste].OfType<JObject>().SingleOrDefault(e => (string)e["uuid"] == uuid.ToString());
        }
    }
}
