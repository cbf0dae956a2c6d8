/*
 * End-to-end tests that drive the app's pages through their toolbar items, list rows, pickers and
 * buttons, then check both the local database and the records the server holds. Every UI step goes
 * through Tu or Host.Auf, and each test waits with WarteBis until the expected page or data
 * appears before acting on it. The helpers chain into flows: Bild prepares a JPEG with a GPS
 * position, FotoAufnehmen captures it and picks order and service, and the UrlaubsantragStellen
 * and UebernachtungBuchen helpers fill in and save their edit pages. Server-side checks read
 * Umgebung.Gehalten and filter by a remark, because that data is shared across the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fentetor.AndroidHost;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Newtonsoft.Json.Linq;
using RedCorners.ExifLibrary;
using Xamarin.Forms;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>Photos, leave requests and overnight stays, from the menu to the server replacement.</summary>
    public class FotoUrlaubUebernachtungTests
    {
        // A 1x1 JPEG without Exif.
        private const string Jpeg = "/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAP//////////////////////////////////////////////////////////////////////////////////////wgALCAABAAEBAREA/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQABPxA=";

        [Fact]
        public void FotosMitAuftragLeistungUndBemerkungWerdenUebertragen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.Menue(EMenuId.Fotos);
                // Both images carry different GPS positions so that the sent data and the
                // read-only view can later be matched to the right photo.
                var edit = FotoAufnehmen(u, Bild(u, "kamera.jpg", 52.52f, 13.405f), true);
                var vm = u.Host.App.FotoViewModel;
                // The gallery image is queued before PlusCommand runs, and the wait below confirms
                // it was added as a second photo page.
                Bildauswahl.Bilder.Add(Bild(u, "galerie.jpg", 48.137f, 11.575f));
                Tu(u, () => vm.PlusCommand.Execute(null));
                u.WarteBis(() => vm.FotoPages.Count == 2, "Bild aus der Galerie");
                // Both remarks are set in the same UI step as the save (third toolbar item), so
                // the stored entry already has both.
                Tu(u, () => { vm.FotoPages[0].Bemerkungstext = "Zählerschrank"; vm.FotoPages[1].Bemerkungstext = "Hausanschluss"; Tippe(edit, 2); });

                var liste = u.Seite<FotoListPage>();
                var eintrag = u.Host.Auf(() => vm.Fotos.Single());
                // One entry holds both photos, with order and service joined by ", ", and it is
                // not yet sent.
                Assert.Equal(("Neubau Elektro, Montage", 2, false), (eintrag.AuftragLeistung, eintrag.AnzahlFotos, eintrag.IstUebertragen));

                // The list's first toolbar item starts the transfer, and the wait polls until the
                // entry reports being sent.
                Tu(u, () => Tippe(liste, 0));
                u.WarteBis(() => vm.Fotos.Single().IstUebertragen, "Fotos übertragen");
                // The server keeps media from other tests too, so only the two remarks are kept;
                // sorting by file name puts the camera photo first, matching the order of the
                // expected remarks.
                var medien = Umgebung.Gehalten()["medien"].Where(m => new[] { "Zählerschrank", "Hausanschluss" }.Contains((string)m["remark"])).OrderBy(m => (string)m["filename"]).ToList();
                Assert.Equal(new[] { "Zählerschrank", "Hausanschluss" }, medien.Select(m => (string)m["remark"]));
                // Both records carry identical position, activity and employee ids, so both were
                // linked to the one entry.
                Assert.All(medien, m => Assert.Equal((1001, 1, 5), ((int)m["positionId"], (int)m["activityId"], (int)m["mitarbeiterId"])));
                // The data field holds a prefix, then a comma, then base64; only the part after
                // the first comma is decoded, and Gps reads the Exif position back out of it.
                var gps = medien.Select(m => Gps(u, Convert.FromBase64String(((string)m["data"]).Split(',')[1]))).ToList();
                // Positions are rounded to three places so small differences from the float and
                // Exif conversion do not fail the comparison.
                Assert.Equal(new[] { 52.52, 48.137 }, gps.Select(g => Math.Round(g.Value.latitude, 3)));

                // The sent entry opens read-only, with the positions read from the stored files' Exif.
                Tu(u, () => Umgebung.Nachfahren(liste).OfType<ListView>().Single().NotifyRowTapped(0, null));
                edit = u.Seite<FotoEditPage>();
                // An edit page with no toolbar items cannot save or add photos.
                Assert.Empty(edit.ToolbarItems);
                Assert.Equal(new[] { 13.405, 11.575 }, u.Host.Auf(() => vm.FotoPages.Select(p => Math.Round(p.GetFoto().Koordinate.Longitude.Value, 3)).ToList()));
            }
        }

        [Fact]
        public void FotosAufraeumenUndLetztesFotoEntfernen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.Menue(EMenuId.Fotos);
                // The first photo selects order and service; the second call below passes false
                // and relies on the selection already made.
                var edit = FotoAufnehmen(u, Bild(u, "alt.jpg", 1, 1), true);
                Tu(u, () => Tippe(edit, 2));
                var liste = u.Seite<FotoListPage>();
                Tu(u, () => Tippe(liste, 0));
                u.WarteBis(() => liste.FotoViewModel.Fotos.Single().IstUebertragen, "Foto übertragen");
                // The second photo is taken in a later second, so its name and time stamp differ
                // from the first.
                NaechsteSekunde(u);
                edit = FotoAufnehmen(u, Bild(u, "neu.jpg", 2, 2), false);
                Tu(u, () => Tippe(edit, 2));
                liste = u.Seite<FotoListPage>();

                // Cleaning up with age 0 deletes the sent photo and its file; the unsent one stays.
                var medienordner = Path.Combine(u.Datenordner, "extern");
                // The captured photos are stored below the "extern" subfolder of the data folder,
                // one file each.
                Assert.Equal(2, Directory.GetFiles(medienordner, "*.jpg", SearchOption.AllDirectories).Length);
                Assert.Equal(new[] { false }, Datenbank(db =>
                {
                    // An age of 0 treats the sent photo as old enough to remove, and the query
                    // returns only what is left, which is the unsent entry.
                    CleanUpFunctions.CleanUpMedien(0, true, db, new Logger(null, null, "logs"));
                    return db.GetMedien(m => true).Select(m => m.IstUebertragen).ToList();
                }));
                Assert.Single(Directory.GetFiles(medienordner, "*.jpg", SearchOption.AllDirectories));

                // Removing the only photo of an entry (confirmed) saves at once and drops the entry.
                Tu(u, () => { liste.FotoViewModel.DatenNeuLaden(); Umgebung.Nachfahren(liste).OfType<ListView>().Single().NotifyRowTapped(0, null); });
                u.Seite<FotoEditPage>();
                Tu(u, () => liste.FotoViewModel.RemoveCurrentItemCommand.Execute(null));
                // Removing the last photo leads to a new list page instance, so the wait requires
                // a page other than liste, and one with no entries.
                u.WarteBis(() => u.Host.Angezeigt is FotoListPage l && l != liste && !l.FotoViewModel.Fotos.Any(), "leere Fotoliste");
                Assert.Empty(Datenbank(db => db.GetMedien(m => true).ToList()));
            }
        }

        [Fact]
        public void UrlaubsantragWirdGestelltUndBekommtDieEntscheidungVomServer()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                var heute = DateTime.Today;
                UrlaubsantragStellen(u, () =>
                {
                    // The first date picker is the start and the second is the end.
                    var datum = Umgebung.Nachfahren(u.Host.Angezeigt).OfType<DatePicker>().ToList();
                    datum[0].Date = heute.AddDays(10);
                    // An end before the start pulls the start back to it.
                    datum[1].Date = heute.AddDays(5);
                    Assert.Equal(heute.AddDays(5), datum[0].Date);
                    datum[1].Date = heute.AddDays(7);
                    // Index 1 is stored as "HalberTag", as the server check below shows.
                    Umgebung.Nachfahren(u.Host.Angezeigt).OfType<Picker>().Single().SelectedIndex = 1;
                    var editoren = Umgebung.Nachfahren(u.Host.Angezeigt).OfType<Editor>().ToList();
                    editoren[0].Text = "Familienfeier";
                    editoren[1].Text = "Anna Schmidt";
                });
                Assert.Equal("Gestellt", Urlaubsantraege(u, "Familienfeier").AntragstatusString);
                // Urlaubsantrag returns null until the request reaches the server and throws if
                // two requests share the remark, so each test uses its own remark.
                u.WarteBis(() => Urlaubsantrag("Familienfeier") != null, "Urlaubsantrag beim Server");
                var ua = Urlaubsantrag("Familienfeier");
                // The seven server fields are joined with spaces, with dates in dd.MM.yyyy; for
                // example, with today the 1st, the start reads as the 6th and the end as the 8th.
                Assert.Equal($"{heute.AddDays(5):dd.MM.yyyy} {heute.AddDays(7):dd.MM.yyyy} HalberTag Gestellt 5 Familienfeier Anna Schmidt",
                    string.Join(" ", new[] { "vonDatum", "bisDatum", "tagesbewertung", "antragstatus", "antragstellerId", "bemerkungAntragsteller", "vertretung" }.Select(f => (string)ua[f])));

                // The office approves; the next transfer brings the decision, which the list shows when opened again.
                using (var http = new System.Net.Http.HttpClient())
                {
                    // The decision is posted to a test endpoint on the gateway named by
                    // FENTETOR_GATEWAY; .Result blocks until the reply, and
                    // EnsureSuccessStatusCode throws on any failure status.
                    http.PostAsync($"{Environment.GetEnvironmentVariable("FENTETOR_GATEWAY")}/test/urlaubsantrag?uuid={ua["uuid"]}&antragstatus=Genehmigt&genehmiger=Max%20Mustermann&bemerkung=Erholung", null).Result.EnsureSuccessStatusCode();
                }
                u.Menue(EMenuId.Datenuebertragung);
                // An approver name only appears locally once the decision has been transferred, so
                // it marks the decision's arrival.
                u.WarteBis(() => Datenbank(db => db.GetUrlaubsantraege(a => a.Id == (Guid)ua["uuid"] && a.GenehmigerVollerName != null).Any()), "Entscheidung in der App");
                // Urlaubsantraege opens the list from the menu again, so it shows the updated
                // status.
                var antrag = Urlaubsantraege(u, "Familienfeier");
                Assert.Equal(("Genehmigt", "Erholung", "Familienfeier"), (antrag.AntragstatusString, antrag.BemerkungGenehmiger, antrag.BemerkungAntragsteller));
            }
        }

        [Fact]
        public void UrlaubsantragStornierenFragtNach()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                // Only the remark is filled in; all other fields keep their defaults.
                UrlaubsantragStellen(u, () => Umgebung.Nachfahren(u.Host.Angezeigt).OfType<Editor>().First().Text = "Umzug");
                u.WarteBis(() => Urlaubsantrag("Umzug") != null, "Urlaubsantrag beim Server");
                // Cancelling asks first: "no" keeps the request and the page, "yes" cancels it and goes back.
                u.Host.Bestaetigen = a => false;
                var edit = Stornieren(u);
                // The question counts as the host's first message, while the confirmation answers
                // "no".
                u.WarteBis(() => u.Host.Meldungen.Count == 1, "Rückfrage");
                Assert.Same(edit, u.Host.Angezeigt);
                // The page is popped by hand so that Stornieren finds the list page again.
                Tu(u, () => edit.Navigation.PopAsync());
                u.Host.Bestaetigen = a => true;
                Stornieren(u);
                u.WarteBis(() => u.Host.Angezeigt is UrlaubListPage, "Liste nach dem Storno");
                u.WarteBis(() => (string)Urlaubsantrag("Umzug")["antragstatus"] == "Storniert", "Storno beim Server");
                Assert.Equal("Storniert", Urlaubsantraege(u, "Umzug").AntragstatusString);
            }
        }

        [Fact]
        public void UebernachtungenBuchenAnsehenUndUebertragen()
        {
            using (var u = new Umgebung())
            {
                u.Anmelden();
                u.Menue(EMenuId.Uebernachtungsbuchung);
                var heute = DateTime.Today;
                var liste = UebernachtungBuchen(u, heute, heute.AddDays(3), "Nähe Baustelle");
                // Booking today to today+3 gives three nights, listed newest first: t = 2, 1, 0
                // yields today+2 - today+3, then today+1 - today+2, then today - today+1, all of
                // the second kind ("Pension") and not yet sent.
                Assert.Equal(new[] { 2, 1, 0 }.Select(t => $"{heute.AddDays(t):dd.MM.yyyy} - {heute.AddDays(t + 1):dd.MM.yyyy} Pension Nicht übertragen Nähe Baustelle"),
                    Uebernachtungen(u, liste));

                // An entry opens read-only with its values and goes back unchanged.
                Tu(u, () => u.Host.App.UebernachtungsbuchungViewModel.GoToEdit.Execute(((IEnumerable<object>)Umgebung.Nachfahren(liste).OfType<CollectionView>().Single().ItemsSource).Last()));
                var edit = u.Seite<UebernachtungEditPage>();
                // A date of today, the second kind, and a hidden save button show that the page
                // opened read-only.
                Assert.Equal((heute, 1, false), u.Host.Auf(() => (Umgebung.Nachfahren(edit).OfType<DatePicker>().First().Date, Umgebung.Nachfahren(edit).OfType<Picker>().Single().SelectedIndex,
                    Umgebung.Nachfahren(edit).OfType<Button>().Single().IsVisible)));
                Tu(u, () => edit.OnNavigationBackButtonPressed());
                u.Seite<UebernachtungslistePage>();

                u.Menue(EMenuId.Datenuebertragung);
                // The server holds one record per night, so a three-night booking arrives as three
                // records.
                u.WarteBis(() => Uebernachtungen("Nähe Baustelle").Count() == 3, "Übernachtungen beim Server");
                Assert.All(Uebernachtungen("Nähe Baustelle"), ub => Assert.Equal((5, 2, 1, "Nähe Baustelle"), ((int)ub["ressourceId"], (int)ub["uebernachtungsartId"], (int)ub["statusId"], (string)ub["bemerkung"])));
                // After the transfer, each row's status text changes to the sent one.
                u.WarteBis(() => Uebernachtungen(u, liste).All(t => t.Contains(" Übertragen ")), "Liste übertragen");
            }
        }

        [Fact]
        public void UebernachtungenRegelnUndStornoWestlichVonUtc()
        {
            // The body runs with the local time zone set to America/New_York, where local midnight
            // comes hours after UTC midnight.
            Umgebung.InZeitzone("America/New_York", () =>
            {
                using (var u = new Umgebung())
                {
                    u.Anmelden();
                    u.Menue(EMenuId.Uebernachtungsbuchung);
                    var heute = DateTime.Today;
                    var liste = UebernachtungBuchen(u, heute, heute.AddDays(2), "Hotel am Ring");

                    // A night already booked refuses the whole range; more than seven nights ask first, "no" stores nothing.
                    UebernachtungBuchen(u, heute.AddDays(1), heute.AddDays(3), "Hotel am Ring");
                    u.WarteBis(() => u.Host.Meldungen.Count == 1, "Meldung");
                    Assert.Contains(Fentetor.App2.Resources.AppResources.UngueltigeUebernachtungsdatum, u.Host.Meldungen[0]);
                    u.Host.Bestaetigen = a => false;
                    // The refused page is still shown with start today+1; an end of today+12 makes
                    // 11 nights, which is more than seven.
                    Tu(u, () => Umgebung.Nachfahren(u.Host.Angezeigt).OfType<DatePicker>().Last().Date = heute.AddDays(12));
                    Tu(u, () => ((IButtonController)Umgebung.Nachfahren(u.Host.Angezeigt).OfType<Button>().Single()).SendClicked());
                    // The second message is the question; answering "no" leaves the two nights
                    // from the first booking.
                    u.WarteBis(() => u.Host.Meldungen.Count == 2, "Rückfrage");
                    Assert.Equal(2, Uebernachtungen(u, liste).Count);

                    // A cancellation made after a transfer is sent with the next one.
                    u.Menue(EMenuId.Datenuebertragung);
                    u.WarteBis(() => Uebernachtungen("Hotel am Ring").Count() == 2, "Übernachtungen beim Server");
                    // Time stamps count whole seconds, so the cancellation gets a later one than
                    // the transfer just made.
                    NaechsteSekunde(u);
                    u.Host.Bestaetigen = a => true;
                    u.Menue(EMenuId.Uebernachtungsbuchung);
                    liste = u.Seite<UebernachtungslistePage>();
                    // The first item is the latest night, which starts today+1.
                    Tu(u, () => u.Host.App.UebernachtungsbuchungViewModel.Delete.Execute(((IEnumerable<object>)Umgebung.Nachfahren(liste).OfType<CollectionView>().Single().ItemsSource).First()));
                    u.WarteBis(() => Uebernachtungen(u, liste).Count == 1, "Storno");
                    u.Menue(EMenuId.Datenuebertragung);
                    // The wait ends when a server record shows statusId 5, the value this test
                    // waits for as the cancellation.
                    u.WarteBis(() => Uebernachtungen("Hotel am Ring").Any(ub => (int)ub["statusId"] == 5), "Storno beim Server");
                }
            });
        }

        /// <summary>Camera from the photo list, then order "Neubau Elektro" and service "Montage" through their pages (the first time) and save.</summary>
        private static FotoEditPage FotoAufnehmen(Umgebung u, string bild, bool auswaehlen)
        {
            // The path is set before the camera item is tapped, so the capture uses the prepared
            // file.
            Plugin.Media.CrossMedia.NextPhotoPath = bild;
            // The list's third toolbar item opens the camera and then the order and service
            // selection.
            Tu(u, () => Tippe(u.Seite<FotoListPage>(), 2));
            var auswahl = u.Seite<AuftragLeistungAuswahlPage>();
            if (auswaehlen)
            {
                var vm = u.Host.Auf(() => (AuftragLeistungAuswahlViewModel)auswahl.BindingContext);
                // The order is chosen in two rows: first the customer, then the order under it.
                Tu(u, () => vm.AuftragsbaumViewModel.AuftragAuswaehlenCommand.Execute(null));
                Zeile(u, "Müller GmbH");
                Zeile(u, "Neubau Elektro");
                // Each choice returns to the selection page, which must be back before the next
                // command runs.
                u.Seite<AuftragLeistungAuswahlPage>();
                Tu(u, () => vm.LeistungAuswahlViewModel.LeistungAuswaehlenCommand.Execute(null));
                Zeile(u, "Montage");
                u.Seite<AuftragLeistungAuswahlPage>();
            }
            // The first toolbar item confirms the selection and leads to the photo edit page.
            Tu(u, () => Tippe(auswahl, 0));
            return u.Seite<FotoEditPage>();
        }

        private static void UrlaubsantragStellen(Umgebung u, Action eingeben)
        {
            u.Menue(EMenuId.Urlaub);
            // The first toolbar item of the list opens a new, empty request.
            Tu(u, () => Tippe(u.Seite<UrlaubListPage>(), 0));
            u.Seite<UrlaubEditPage>();
            // The fields are filled and the single button clicked in one UI step; the method then
            // waits for the list page.
            Tu(u, () => { eingeben(); ((IButtonController)Umgebung.Nachfahren(u.Host.Angezeigt).OfType<Button>().Single()).SendClicked(); });
            u.Seite<UrlaubListPage>();
        }

        /// <summary>Opens the request in the list and taps its button (Stornieren).</summary>
        private static UrlaubEditPage Stornieren(Umgebung u)
        {
            var liste = u.Seite<UrlaubListPage>();
            Tu(u, () =>
            {
                var listView = Umgebung.Nachfahren(liste).OfType<ListView>().Single();
                // FindIndex gives -1 when no row has the remark "Umzug".
                listView.NotifyRowTapped(listView.ItemsSource.Cast<UrlaubsantragGuiItem>().ToList().FindIndex(a => a.BemerkungAntragsteller == "Umzug"), null);
            });
            var edit = u.Seite<UrlaubEditPage>();
            Tu(u, () => ((IButtonController)Umgebung.Nachfahren(edit).OfType<Button>().Single()).SendClicked());
            return edit;
        }

        /// <summary>The request with the applicant's remark in the list of leave requests, opened from the menu.</summary>
        private static UrlaubsantragGuiItem Urlaubsantraege(Umgebung u, string bemerkung)
        {
            // Opening from the menu each time makes the list show the current stored state.
            u.Menue(EMenuId.Urlaub);
            var liste = u.Seite<UrlaubListPage>();
            return u.Host.Auf(() => Umgebung.Nachfahren(liste).OfType<ListView>().Single().ItemsSource.Cast<UrlaubsantragGuiItem>().Single(a => a.BemerkungAntragsteller == bemerkung));
        }

        /// <summary>The server holds the requests of every test of the run; this one has the applicant's remark.</summary>
        private static JToken Urlaubsantrag(string bemerkung) =>
            Umgebung.Gehalten()["urlaubsantraege"].SingleOrDefault(ua => (string)ua["bemerkungAntragsteller"] == bemerkung);

        /// <summary>New overnight stay of the second kind from von to bis with the remark; returns the list page.</summary>
        private static UebernachtungslistePage UebernachtungBuchen(Umgebung u, DateTime von, DateTime bis, string bemerkung)
        {
            var liste = u.Seite<UebernachtungslistePage>();
            // The first toolbar item opens a new booking.
            Tu(u, () => liste.ToolbarItems[0].Command.Execute(null));
            var edit = u.Seite<UebernachtungEditPage>();
            Tu(u, () =>
            {
                var datum = Umgebung.Nachfahren(edit).OfType<DatePicker>().ToList();
                datum[0].Date = von;
                datum[1].Date = bis;
                // Index 1 selects the second kind, shown in the list as "Pension".
                Umgebung.Nachfahren(edit).OfType<Picker>().Single().SelectedIndex = 1;
                Umgebung.Nachfahren(edit).OfType<Entry>().Single().Text = bemerkung;
                ((IButtonController)Umgebung.Nachfahren(edit).OfType<Button>().Single()).SendClicked();
            });
            // The list page that was shown before the booking is returned, for later reads of its
            // rows.
            return liste;
        }

        /// <summary>
        /// Each row becomes "date range, kind, status, remark", read through Host.Auf.
        /// </summary>
        private static List<string> Uebernachtungen(Umgebung u, UebernachtungslistePage liste) => u.Host.Auf(() =>
            ((IEnumerable<object>)Umgebung.Nachfahren(liste).OfType<CollectionView>().Single().ItemsSource).Cast<UebernachtungsbuchungListItem>()
                .Select(ub => $"{ub.DatumText} {ub.UebernachtungsartBez} {ub.StatusString} {ub.Bemerkung}").ToList());

        /// <summary>
        /// The server holds bookings from every test of the run, so the remark selects this test's
        /// records.
        /// </summary>
        private static IEnumerable<JToken> Uebernachtungen(string bemerkung) =>
            Umgebung.Gehalten()["uebernachtungsbuchungen"].Where(ub => (string)ub["bemerkung"] == bemerkung);

        /// <summary>A JPEG with the GPS position in its Exif, in the data folder.</summary>
        private static string Bild(Umgebung u, string name, float breite, float laenge)
        {
            // The file is written into the data folder under the given name, replacing any earlier
            // file with that name.
            var pfad = Path.Combine(u.Datenordner, name);
            File.WriteAllBytes(pfad, Convert.FromBase64String(Jpeg));
            var bild = ImageFile.FromFile(pfad);
            // The latitude comes first and the longitude second; the image is then saved back over
            // the same file.
            bild.SetGPSCoords(breite, laenge);
            bild.Save(pfad);
            return pfad;
        }

        private static (float latitude, float longitude)? Gps(Umgebung u, byte[] daten)
        {
            // Every call overwrites the same file, so only one sent image is read at a time.
            var pfad = Path.Combine(u.Datenordner, "gesendet.jpg");
            File.WriteAllBytes(pfad, daten);
            // The result is null when the image has no GPS position.
            return ImageFile.FromFile(pfad).GetGPSCoords();
        }

        private static T Datenbank<T>(Func<IDatabaseService, T> lesen)
        {
            // A new connection is opened for each read and disposed afterwards, so lesen must
            // finish its query inside, for example with ToList or Any.
            using (var db = (IDisposable)DependencyService.Get<ISQLite>().OpenDatabase(new Logger(null, null, "logs")))
            {
                return lesen((IDatabaseService)db);
            }
        }

        /// <summary>File names and the overnight stays' time stamps count whole seconds.</summary>
        private static void NaechsteSekunde(Umgebung u)
        {
            // Only the seconds field is compared: starting at 12:00:07, the wait ends once the
            // clock reads 12:00:08.
            var sekunde = DateTime.Now.Second;
            u.WarteBis(() => DateTime.Now.Second != sekunde, "nächste Sekunde");
        }

        /// <summary>
        /// The action is wrapped as a function that returns true, so it can go through Host.Auf,
        /// which expects a result.
        /// </summary>
        private static void Tu(Umgebung u, Action aktion) => u.Host.Auf(() => { aktion(); return true; });

        /// <summary>
        /// The toolbar item is activated through IMenuItemController, as if tapped; the index
        /// counts items in toolbar order.
        /// </summary>
        private static void Tippe(Page seite, int index) => ((IMenuItemController)seite.ToolbarItems[index]).Activate();

        /// <summary>Waits for the row with the text (Bezeichnung) in the list on screen and taps it.</summary>
        private static void Zeile(Umgebung u, string text)
        {
            // The Bezeichnung property is read by reflection; with no list view on screen or no
            // matching row, the result is -1.
            int Index() => Umgebung.Nachfahren(u.Host.Angezeigt).OfType<ListView>().FirstOrDefault()?.ItemsSource.Cast<object>().ToList()
                .FindIndex(z => (string)z.GetType().GetProperty("Bezeichnung").GetValue(z) == text) ?? -1;
            // The wait polls until the row has loaded.
            u.WarteBis(() => Index() >= 0, text);
            // The index is looked up again inside the UI step, so it matches the rows at the
            // moment of the tap.
            Tu(u, () => Umgebung.Nachfahren(u.Host.Angezeigt).OfType<ListView>().First().NotifyRowTapped(Index(), null));
        }
    }
}
