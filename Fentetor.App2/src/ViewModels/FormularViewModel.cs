/*
 * Turns a selected order into a form model, loads the employee list, and handles a finished form
 * coming back from the web view as JSON. SetzeAuftrag must run before any form is processed,
 * because the stored tree item feeds both the file name and every booking. Once storage permission
 * is granted, the flow turns the web view into a PDF, saves the form with its material and time
 * bookings to the database, and may then check the data transfer and send the PDF by mail.
 * Progress is reported through PopupEvent open/close notifications around this work.
 */
namespace Fentetor.App2.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Fentetor.App2.Functions;
    using Fentetor.App2.Models;
    using Fentetor.App2.Resources;
    using Fentetor.App2.Services;
    using Fentetor.Apps.Common.Interfaces;
    using Fentetor.Apps.Common.Interfaces.App;
    using Fentetor.Apps.Common.Logging;
    using Fentetor.Apps.Common.ViewModels;
    using Fentetor.Apps.Common.Views;
    using Fentetor.BusinessLayer.Domainmodel;
    using Fentetor.BusinessLayer.Domainmodel.Identities;
    using Fentetor.BusinessLayer.Domainmodel.Implementation;
    using Fentetor.BusinessLayer.Functions;
    using Fentetor.DatabaseLayer.Common.Interfaces;
    using Fentetor.Utils;
    using Newtonsoft.Json.Linq;
    using NodaTime;
    using NodaTime.Text;
    using Plugin.Media.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Essentials;
    using Resources = Fentetor.Apps.Common.Resources;

    public class FormularViewModel : INotifyPropertyChanged
    {
        private const string JsonDateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Fixed invariant-culture year-month-day pattern, so parsing the date sent by the web view
        /// does not depend on the device's culture settings.
        /// </summary>
        private static readonly LocalDatePattern DatePatternJson = LocalDatePattern.CreateWithInvariantCulture(
            JsonDateFormat);
        private const string InvalidFilenameChars = "";
        private readonly IApp _app = null;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel = null;
        private readonly IDatabaseService _database = null;
        private readonly AppKonfig _konfig = null;
        private readonly Logger _logger = null;
        /// <summary>
        /// The tree item from the last SetzeAuftrag call; file naming and all bookings read its
        /// order and manual-order ids, so it must be set before a form is processed.
        /// </summary>
        private AuftragsbaumItem _basisauftrag;
        private FormularAuftragModel _auftrag;
        private IReadOnlyCollection<FormularMitarbeiterModel> _mitarbeiter;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<PopupEventArgs> PopupEvent;

        [DataMember(Name="Auftrag")]
        public FormularAuftragModel Auftrag
        {
            get { return _auftrag; }
            // A null value is always stored and announced, even when the field is already null;
            // otherwise the change event fires only when Equals reports a difference.
            set
            {
                if (value == null || !value.Equals(_auftrag))
                {
                    _auftrag = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(Name="Mitarbeiter")]
        public IReadOnlyCollection<FormularMitarbeiterModel> Mitarbeiter
        {
            get { return _mitarbeiter; }
            // Compared with Equals on the collection object, so assigning a new list instance
            // always raises PropertyChanged, even if it has the same content.
            set
            {
                if (value == null || !value.Equals(_mitarbeiter))
                {
                    _mitarbeiter = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(Name="BenutzerMitarbeiterId")]
        public int BenutzerMitarbeiterId { get; set; }

        public FormularViewModel(
            IApp app,
            DatenuebertragungViewModel datenuebertragungViewModel,
            IDatabaseService database,
            AppKonfig konfig,
            Logger logger)
        {
            _app = app;
            _datenuebertragungViewModel = datenuebertragungViewModel;
            _database = database;
            _konfig = konfig;
            _logger = logger;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Setzt den ausgewählten Auftrag für das Formular.
        /// </summary>
        /// <param name="auftrag">ausgewählter Auftrag</param>
        public void SetzeAuftrag(AuftragsbaumItem auftrag)
        {
            // Folders and a null selection are ignored, so the previous Auftrag and _basisauftrag
            // stay unchanged.
            if (auftrag == null || auftrag.IstOrdner)
            {
                return;
            }

            // The database lookup runs for both kinds of order, but only regular orders use its
            // result.
            var auftragsbasis = _database.GetAuftragById((AuftragId?)auftrag.AuftragsId);
            if (!auftrag.IstHandauftrag)
            {
                // Regular orders copy number, texts and the full customer address and contacts
                // from the database record into the form model, which has no link back to the
                // record.
                Auftrag = new FormularAuftragModel
                {
                    AuftragId = auftrag.AuftragsId,
                    Nummer = auftragsbasis.Nummer,
                    Beschreibung = auftragsbasis.Beschreibung,
                    Bezeichnung = auftragsbasis.BezeichnungGeraet,
                    BezeichnungNormal = auftragsbasis.Bezeichnung,
                    Kundendaten = new FormularKundendatenModel
                    {
                        Adresse = new FormularAdresseModel
                        {
                            Hausnummer = auftragsbasis.Kundendaten.Adresse.Hausnummer,
                            Land = auftragsbasis.Kundendaten.Adresse.Land,
                            Ort = auftragsbasis.Kundendaten.Adresse.Ort,
                            Postleitzahl = auftragsbasis.Kundendaten.Adresse.Postleitzahl,
                            Strasse = auftragsbasis.Kundendaten.Adresse.Strasse
                        },
                        Ansprechpartner = auftragsbasis.Kundendaten.Ansprechpartner,
                        Emailadresse = auftragsbasis.Kundendaten.Emailadresse,
                        Faxnummer = auftragsbasis.Kundendaten.Faxnummer,
                        Kundenname = auftragsbasis.Kundendaten.Kundenname,
                        Telefonnummer = auftragsbasis.Kundendaten.Telefonnummer
                    }
                };
            }
            else
            {
                // Manual orders only have the tree label, which is used for both description
                // fields; number, customer data and AuftragId stay unset.
                Auftrag = new FormularAuftragModel
                {
                    BezeichnungNormal = auftrag.Bezeichnung, Bezeichnung = auftrag.Bezeichnung
                };
            }

            _basisauftrag = auftrag;
        }

        /// <summary>
        /// Lädt die Mitarbeiterdaten und übergibt sie an das Formular.
        /// </summary>
        public void LadeMitarbeiterdaten()
        {
            // Employees are sorted by full name and mapped into form models with the final
            // constructor flag false for every entry.
            Mitarbeiter = _database.GetAlleMitarbeiter().OrderBy(m => m.VollerName).Select(m =>
                new FormularMitarbeiterModel(
                    m.Id,
                    m.Personalnummer,
                    m.Anrede,
                    m.Vorname,
                    m.Nachname,
                    m.Qualifikation,
                    false))
                .ToList();

            // Reading Value throws if no employee id can be determined for the configured user.
            BenutzerMitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _database).Value;
        }

        /// <summary>
        /// Verarbeitet die Daten, die vom HybridWebView bereitgestellt wurden.
        /// </summary>
        /// <param name="jsonData">Die Daten des Formulars im JSON-Format</param>
        /// <param name="webView">Das Webview des Formulars</param>
        /// <param name="material">Die Materialliste des Formulars</param>
        /// <param name="zeiten">Die Zeiten des Formulars</param>
        public async Task VerarbeiteFormulardatenAsync(
            string jsonData,
            HybridWebView webView,
            IEnumerable<FormularMaterialzeileEditModel> material,
            IEnumerable<FormularZeitenzeileEditModel> zeiten)
        {
            // The JSON is parsed before the permission check, so malformed input throws here and
            // no alert is shown.
            var data = JObject.Parse(jsonData);
            // Only Granted lets processing continue; any other permission status logs the refusal
            // and shows the platform-specific explanation instead.
            bool hasPermission = await CleanUpFunctions.CheckStoragePermissionAsync(_app, AppResources.FormularZwischenspeichernZugriff) == PermissionStatus.Granted;
            if (hasPermission)
            {
                await VerarbeiteFormularAsync(webView, data, material, zeiten);
            }
            else
            {
                _logger.Info(GetType(), "Storage-Berechtigung wurde verweigert");
                await ShowAlertFormularBerechtigungAsync();
            }
        }

        /// <summary>
        /// Zeigt einen Alert mit der Erklärung, warum das Formular ohne die Berechtigung zum Schreiben von Dateien nicht versendet werden kann.
        /// </summary>
        /// <returns></returns>
        private async Task ShowAlertFormularBerechtigungAsync()
        {
            string message;
            // Picks the refusal text for the running platform, with a generic text for anything
            // other than iOS and Android.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    message = AppResources.FormularKeineBerechtigungIOS;
                    break;
                case Device.Android:
                    message = AppResources.FormularKeineBerechtigungAndroid;
                    break;
                default:
                    message = AppResources.FormularKeineBerechtigungAllgemein;
                    break;
            }
            await _app.ShowAlert(Resources.AppResourcesCommon.PopupHinweis, message);
        }

        /// <summary>
        /// Verarbeitet die Daten des Formulars weiter.
        /// </summary>
        /// <param name="webView">Das Webview des Formulars</param>
        /// <param name="data">Die Daten des Formulars im JSON-Format</param>
        /// <param name="materialliste">Die Materialliste des Formulars</param>
        /// <param name="zeiten">Die Zeiten des Formulars</param>
        private async Task VerarbeiteFormularAsync(HybridWebView webView, JObject data, IEnumerable<FormularMaterialzeileEditModel> materialliste, IEnumerable<FormularZeitenzeileEditModel> zeiten)
        {
            // The progress popup is opened first; the finally block raises the close event on
            // every exit, including exceptions.
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EAktion.Oeffnen));
            try
            {
                // Parameter auslesen
                var sendeMail = data.Value<bool>("sendeMail");
                var sendeAnZeitserver = data.Value<bool>("sendeAnZeitserver");
                var alsHtml = data.Value<bool>("alsHtml");
                var dateinamePraefix = data.Value<string>("dateinamePraefix");
                var empfaenger = data.Value<string>("empfaenger");
                var empfaengerInKopie = data.Value<string>("empfaengerInKopie");
                var empfaengerInBlindkopie = data.Value<string>("empfaengerInBlindkopie");
                var betreff = data.Value<string>("betreff");
                var mailtext = data.Value<string>("mailtext");

                // A present id string is parsed as a Guid, which throws on malformed text; a
                // missing key gives null.
                var formularvorlageId = data.Value<string>("formularvorlageId") is { } s ? Guid.Parse(s) : (Guid?)null;
                var formulartyp = data.Value<int>("formulartyp");
                var adresse = data.Value<string>("adresse");
                var projekt = data.Value<string>("projekt");
                var leistungsdatumStr = data.Value<string>("leistungsdatum");
                // Text that does not match the yyyy-MM-dd pattern yields a failed result, which
                // becomes a null service date instead of an exception.
                var leistungsdatumParsed = DatePatternJson.Parse(leistungsdatumStr);
                var leistungsdatum = leistungsdatumParsed.Success ? leistungsdatumParsed.Value : (LocalDate?)null;
                var leistungsinfo = data.Value<string>("leistungsinfo");
                var belegnummer = data.Value<string>("belegnummer");

                // The same timestamp is used for the file name and the saved form, so both refer
                // to one moment.
                var jetzt = CommonFunctions.GetNow();
                var dateiname = ErzeugeDateinamen(dateinamePraefix, jetzt);

                // PDF erstellen
                var path = DependencyService.Get<IFileAccess>().GetMedienverzeichnis();
                // The PDF is written to the media directory; only the file name part of the
                // returned path is stored with the form.
                string dateipfad = await DependencyService.Get<IPrintService>().PrintToPdfAsync(webView, path, dateiname);
                var dateiname_Pfadenthalten = Path.GetFileName(dateipfad);

                // Formulardaten in Datenbank speichern
                SpeichereFormulardaten(formularvorlageId,
                    formulartyp,
                    jetzt,
                    BenutzerMitarbeiterId,
                    adresse,
                    projekt,
                    leistungsdatum,
                    leistungsinfo,
                    belegnummer,
                    dateiname_Pfadenthalten,
                    materialliste,
                    zeiten);

                // On iOS with no network, the popup and page are closed before the transfer check
                // instead of after it.
                var keinVerbindungIOs = Device.RuntimePlatform is Device.iOS && Connectivity.NetworkAccess is NetworkAccess.None;
                if (keinVerbindungIOs)
                {
                    PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EAktion.Schliessen));
                    await _app.SchliesseAktuellePageAsync(true);
                }

                // Datenübernahme prüfen
                if (sendeAnZeitserver)
                {
                    // Triggered only when the form asks for it, after the form data is already
                    // stored locally.
                    _datenuebertragungViewModel.PruefeUebertragung(Fentetor.Apps.Common.Models.EGrund.Formular);
                }

                if (!keinVerbindungIOs)
                {
                    PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EAktion.Schliessen));
                    await _app.SchliesseAktuellePageAsync(true);
                }

                // E-Mail versenden
                if (sendeMail)
                {
                    // A null path means PDF creation failed; the user is told about it before the
                    // mail step continues.
                    if (dateipfad == null)
                    {
                        await _app.ShowAlert(Resources.AppResourcesCommon.PopupFehler, AppResources.SendeMailFehlerBeiPDFErstellung);
                    }

                    SendeMail(empfaenger, empfaengerInKopie, empfaengerInBlindkopie, betreff, mailtext, dateipfad, alsHtml);
                }
            }
            finally
            {
                PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EAktion.Schliessen));
            }
        }

        /// <summary>
        /// Builds prefix, order part and timestamp joined by underscores, e.g. prefix "Bericht"
        /// with order number "A-17" gives "Bericht_A-17_" followed by the formatted time. Manual
        /// orders use the tree label instead of the order number. Throws if SetzeAuftrag has not
        /// set _basisauftrag.
        /// </summary>
        private string ErzeugeDateinamen(string praefix, ZonedDateTime zeit)
        {
            var builder = new StringBuilder(praefix).Append("_");
            builder.Append(_basisauftrag.IstHandauftrag ? _basisauftrag.Bezeichnung : Auftrag?.Nummer);
            builder.Append("_").Append(CommonFunctions.TimeForFilename(zeit));

            var dateiname = Regex.Replace(builder.ToString(), InvalidFilenameChars, "");
            // Every character the platform rejects in file names is removed, together with both
            // directory separators, so labels containing slashes cannot form a subpath.
            var ungueltigeZeichen = Path.GetInvalidFileNameChars();
            return new string(dateiname
                .Where(c => !ungueltigeZeichen.Contains(c)
                    && c != Path.DirectorySeparatorChar
                    && c != Path.AltDirectorySeparatorChar)
                .ToArray());
        }

        /// <summary>
        /// Saves one form with its new material and time bookings through CreateOrGetFormular and
        /// StoreFormular, then stores the edited existing material bookings one by one.
        /// </summary>
        private void SpeichereFormulardaten(
            Guid? formularvorlageId,
            int formulartyp,
            ZonedDateTime zeit,
            int erfasserId,
            string adresse,
            string projekt,
            LocalDate? leistungsdatum,
            string leistungsinfo,
            string belegnummer,
            string dateiname,
            IEnumerable<FormularMaterialzeileEditModel> materialliste,
            IEnumerable<FormularZeitenzeileEditModel> zeiten)
        {
            var formularId = System.Guid.Empty;

            // Materialised once because the rows are filtered twice: rows without a booking id
            // become new bookings, and rows with one are updates.
            var materialeZumAnlegen = materialliste.ToList();
            // New bookings are built before the form record exists and get the same formularId
            // that is passed to CreateOrGetFormular below.
            var materialbuchungenNeu = CreateMaterialbuchungenAusViewModel(materialeZumAnlegen.Where(m => !m.MaterialBuchungId.HasValue), erfasserId, formularId, _basisauftrag, zeit.ToInstant());

            var zeitenZumAnlegen = CreateZeitbuchungenAusViewModel(zeiten, formularId);

            var formular = _database.CreateOrGetFormular(
                formularId,
                formularvorlageId,
                formulartyp,
                zeit,
                _basisauftrag.AuftragsId,
                _basisauftrag.HandauftragsId,
                erfasserId,
                adresse,
                projekt,
                leistungsdatum,
                leistungsinfo,
                belegnummer,
                dateiname,
                materialbuchungenNeu,
                zeitenZumAnlegen);

            // Formular in der Datenbank speichern
            _database.StoreFormular(formular);
            var materialEdits = materialeZumAnlegen.Where(m => m.MaterialBuchungId.HasValue);
            // Edited bookings are built after storing, so they carry the id of the form the
            // database returned.
            var materialAktualisierungen = CreateMaterialbuchungenAusViewModel(materialEdits, erfasserId, formular.Id, _basisauftrag, zeit.ToInstant());
            foreach (var materialbuchung in materialAktualisierungen)
            {
                _database.StoreMaterialbuchung(materialbuchung);
            }
        }

        /// <summary>
        /// Each row keeps its existing booking id or gets a new Guid, so the same method serves
        /// both new and edited rows. A missing quantity becomes 0, and the decimal after it is
        /// always 0m.
        /// </summary>
        private static IEnumerable<IMaterialbuchung> CreateMaterialbuchungenAusViewModel(IEnumerable<FormularMaterialzeileEditModel> material, int erfasserId, Guid formularId, AuftragsbaumItem basisauftrag, Instant zeit)
        {
            var result = new List<Materialbuchung>();
            foreach (var materialzeile in material)
            {
                var id = materialzeile.MaterialBuchungId ?? Guid.NewGuid();
                result.Add(new Materialbuchung(id,
                    formularId,
                    basisauftrag.AuftragsId,
                    basisauftrag.HandauftragsId,
                    erfasserId,
                    null,
                    materialzeile.Materialbezeichnung,
                    materialzeile.Artikelnummer,
                    null,
                    materialzeile.Mengeneinheit,
                    materialzeile.Menge.GetValueOrDefault(),
                    0m,
                    materialzeile.Verkaufspreis,
                    materialzeile.RabattInProzent,
                    zeit));
            }
            return result;
        }

        private static IEnumerable<IFormularZeitbuchung> CreateZeitbuchungenAusViewModel(IEnumerable<FormularZeitenzeileEditModel> zeiten, Guid formularId)
        {
            // Every time row is paired with each of its employees, and only selected employees
            // produce a booking, e.g. two rows with two of three employees selected in each give
            // four bookings that share the row's date, times, pause and texts.
            return zeiten
                .SelectMany(zeit => zeit.Mitarbeiter, (zeit, zeitMitarbeiter) => new { zeit, zeitMitarbeiter })
                .Where(a => a.zeitMitarbeiter.Ausgewaehlt)
                .Select(a => new FormularZeitbuchung(
                    Guid.NewGuid(),
                    formularId,
                    a.zeit.Datum,
                    a.zeit.Von,
                    a.zeit.Bis,
                    a.zeit.Dauer,
                    a.zeit.Pause,
                    a.zeitMitarbeiter.VollerName,
                    (RessourceId)a.zeitMitarbeiter.MitarbeiterId,
                    a.zeitMitarbeiter.Personalnummer,
                    a.zeitMitarbeiter.Qualifikation,
                    a.zeit.Text1,
                    a.zeit.Text2))
                .ToList();
        }

        private void SendeMail(
            string empfaenger,
            string empfaengerInKopie,
            string empfaengerInBlindkopie,
            string betreff,
            string mailtext,
            string filepath,
            bool alsHtml)
        {
            // Logged before sending; the attachment path may be null if PDF creation failed.
            _logger.Info(GetType(), $"Sendemail() für Auftrag '{Auftrag?.Bezeichnung}', Anhang {filepath}");
            // The attachment is always declared as PDF; recipients, subject, body and the HTML
            // flag come unchanged from the form JSON.
            Fentetor.Apps.Common.Helper.MailFunctions.SendeMail(_app, _logger, alsHtml, empfaenger, empfaengerInKopie, empfaengerInBlindkopie, betreff, mailtext, filepath, "application/pdf");
        }
    }

    /// <summary>
    /// Carries the open or close request that FormularViewModel raises around form processing.
    /// </summary>
    public class PopupEventArgs : EventArgs
    {
        public readonly EAktion Aktion;

        public PopupEventArgs(EAktion aktion)
        {
            Aktion = aktion;
        }

        public enum EAktion
        {
            Oeffnen,
            Schliessen
        }
    }
}
