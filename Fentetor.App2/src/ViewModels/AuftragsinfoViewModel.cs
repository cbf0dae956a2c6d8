/*
 * Shows the details of one job loaded from the database and offers three commands that act on its
 * customer data: open an external map app, dial the phone number and write an e-mail.
 * LadeAuftragsdaten must run first. It stores the job in _auftrag and copies its fields into
 * display strings. The navigate and mail commands read _auftrag directly and do nothing while it
 * is null, whereas the phone command only needs Telefonnummer. If the map app cannot be opened or
 * phone permission is refused, the alert handler shows a hint.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Writable;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Containers;
using Plugin.ExternalMaps;
using Xamarin.Forms;
using Fentetor.Apps.Common.Resources;
using Xamarin.Essentials;
using Fentetor.App2.Resources;

namespace Fentetor.App2.ViewModels
{
    public class AuftragsinfoViewModel
    {
        private readonly IDatabaseService _database;
        private readonly IAlertHandler _app;
        private readonly Logger _logger;

        /// <summary>
        /// Set only by LadeAuftragsdaten when a job is found. It stays null until then, and a later
        /// lookup that returns null keeps the previous job and all display strings.
        /// </summary>
        private BusinessLayer.Domainmodel.IAuftragLike? _auftrag;

        public AuftragId AuftragsId { get; set; }
        public string? Bezeichnung { get; private set; }
        public string? Beschreibung { get; private set; }
        public string? Nummer { get; private set; }
        public string? Beginndatum { get; private set; }
        public string? Endedatum { get; private set; }
        public string? Kundenname { get; private set; }
        public string? Ansprechpartner { get; private set; }
        public string? Adresse { get; private set; }
        public string? Telefonnummer { get; private set; }
        public string? Emailadresse { get; private set; }

        public ICommand NavigateCommand { get; }
        public ICommand TelCommand { get; }
        public ICommand MailCommand { get; }

        public AuftragsinfoViewModel(IAlertHandler app, IDatabaseService database, Logger logger)
        {
            _app = app;
            _database = database;
            _logger = logger;

            // Command takes a synchronous action, so each async handler is started from the lambda
            // and not awaited by the command itself.
            NavigateCommand = new Command(async () => await OnNavigateCommandAsync());
            TelCommand = new Command(async () => await OnTelCommandAsync());
            MailCommand = new Command(OnMailCommand);
        }

        /// <summary>
        /// Lädt die Aufträge zur übergebenen ID aus der Datenbamk.
        /// </summary>
        /// <param name="auftragsId">Auftragsschlüssel</param>
        public void LadeAuftragsdaten(int? auftragsId)
        {
            // The nullable int is cast to a nullable AuftragId before the lookup. A null or
            // unknown id yields null, and the method then returns without touching any property.
            var auftrag = _database.GetAuftragById((AuftragId?)auftragsId);

            if(auftrag == null)
                return;

            _auftrag = auftrag;

            AuftragsId = (AuftragId)_auftrag.Id;
            Bezeichnung = auftrag.BezeichnungGeraet;
            Beschreibung = auftrag.Beschreibung;
            Nummer = auftrag.Nummer;
            // The dates use the short date pattern "d" with a null provider, which means the
            // current culture. A missing date becomes an empty string rather than null.
            Beginndatum = auftrag.Beginn.HasValue ? auftrag.Beginn.Value.ToString("d", null) : "";
            Endedatum = auftrag.Ende.HasValue ? auftrag.Ende.Value.ToString("d", null) : "";
            Kundenname = auftrag.Kundendaten.Kundenname;
            Ansprechpartner = auftrag.Kundendaten.Ansprechpartner;
            SetzeAdresse(auftrag);
            Telefonnummer = auftrag.Kundendaten.Telefonnummer;
            Emailadresse = auftrag.Kundendaten.Emailadresse;
        }

        private void SetzeAdresse(IAuftragLike auftrag)
        {
            var koordinate = auftrag.Kundendaten.Adresse.Geokoordinate;
            Adresse = koordinate.Select(koord => string.Format(AppResources.AuftragKoordinaten, koord.Latitude!.Value, koord.Longitude!.Value)).GetOrDefault("");

            string address;
            var adresse = auftrag.Kundendaten.Adresse;

            // Street and house number are joined with a space, so an empty street and number give
            // " ", which the whitespace check when Adresse is assigned treats as blank.
            address = adresse.Strasse + " " + adresse.Hausnummer;

            var address2 = "";
            // The postal code is left out when blank. For example, postal code 12345 with town X
            // gives "12345 X", and a blank postal code gives just "X".
            if (!string.IsNullOrWhiteSpace(adresse.Postleitzahl))
                address2 = adresse.Postleitzahl + " ";
            address2 += adresse.Ort;

            // The country, when present, goes on its own line below postal code and town.
            if (!string.IsNullOrWhiteSpace(adresse.Land))
                address2 += Environment.NewLine + adresse.Land;

            // The street line is used only when it is non-blank. A full address gives three lines:
            // street and number, postal code and town, country. A blank street leaves only the
            // second part.
            Adresse = !string.IsNullOrWhiteSpace(address) ? address + Environment.NewLine + address2 : address2;
        }

        /// <summary>
        /// Prüft, ob der Auftrag eine Adresse oder Position besitzt.
        /// </summary>
        /// <returns>Gib true zurück, wenn der Auftrag eine Position oder gültige Adresse besitzt.</returns>
        public bool HatPositionOderAdresse()
        {
            // Without a loaded job there is neither position nor address.
            return _auftrag != null && (_auftrag.Kundendaten.Adresse.Geokoordinate.IsSome() || !_auftrag.Kundendaten.Adresse.IstUngueltig());
        }

        private async Task OnNavigateCommandAsync()
        {
            if (_auftrag == null)
                return;

            // This is the label handed to the map app: the job title, followed by the address in
            // parentheses when there is one.
            var bezeichnung = Bezeichnung + (!string.IsNullOrWhiteSpace(Adresse) ? " (" + Adresse + ")" : "");

            // Coordinates take priority over the postal address. Latitude and longitude are read
            // with the null-forgiving operator, so a stored coordinate is expected to carry both
            // values.
            if(_auftrag.Kundendaten.Adresse.Geokoordinate.TryGet(out var geo))
            {
                var ok = await CrossExternalMaps.Current.NavigateTo(bezeichnung, geo.Latitude!.Value, geo.Longitude!.Value);
                // NavigateTo returns false when no map could be opened. Both the coordinate branch
                // and the address branch then show the same hint.
                if (!ok)
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.AuftragsinfoFehlerKarteOeffnen);
                }
            }
            else
            {
                // Without coordinates, an address that IstUngueltig rejects shows a hint instead
                // of opening the map.
                if (_auftrag.Kundendaten.Adresse.IstUngueltig())
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.AuftragsinfoFehlerKeinePosOderAdresse);
                }
                else
                {
                    // Navigation by address passes null for the state argument; the remaining
                    // arguments are taken directly from the customer address.
                    var ok = await CrossExternalMaps.Current.NavigateTo(
                        bezeichnung,
                        _auftrag.Kundendaten.Adresse.Strasse,
                        _auftrag.Kundendaten.Adresse.Ort,
                        null,
                        _auftrag.Kundendaten.Adresse.Postleitzahl,
                        _auftrag.Kundendaten.Adresse.Land,
                        _auftrag.Kundendaten.Adresse.Laendercode
                        );
                    if (!ok)
                    {
                        await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.AuftragsinfoFehlerKarteOeffnen);
                    }
                }
            }
        }

        private async Task OnTelCommandAsync()
        {
            if (string.IsNullOrWhiteSpace(Telefonnummer))
                return;

            // The permission is checked, requested once if it is not granted, then checked again.
            // The result of RequestAsync is discarded, and the fresh status decides.
            var status = await Permissions.CheckStatusAsync<Permissions.Phone>();

            if (status != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.Phone>();
                status = await Permissions.CheckStatusAsync<Permissions.Phone>();
            }

            if (status != PermissionStatus.Granted)
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.AuftragsinfoFehlerTelefonateStarten);
                return;
            }

            // The dialer receives Telefonnummer exactly as it was copied from the job.
            PhoneDialer.Open(Telefonnummer);
        }

        private void OnMailCommand()
        {
            // Returns early if no job has been loaded, like the navigate command.
            if (_auftrag == null)
                return;

            // The address is read from _auftrag rather than from the Emailadresse property; after
            // loading, both hold the same value.
            if (!string.IsNullOrWhiteSpace(_auftrag!.Kundendaten.Emailadresse))
            {
                MailFunctions.SendeMail(_app, _logger, false, _auftrag!.Kundendaten.Emailadresse);
            }
        }
    }
}
