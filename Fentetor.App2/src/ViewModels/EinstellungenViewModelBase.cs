/*
 * Base view model for the settings screens that handles the login data: company id, password and
 * device id. The constructor loads them from Konfig, decrypting the stored password, and then
 * calls the virtual LadeEinstellungen for subclass settings. SpeichernAsync picks one of four
 * paths depending on whether master data exists, whether the login changed and whether
 * untransferred bookings or media remain. A login change deletes local media and resource files,
 * asking for confirmation first only when untransferred data exists. ScanCodeAsync fills the three
 * login fields from an encrypted QR code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Fentetor.App2.Resources;
using Fentetor.App2.Functions;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing.Mobile;

using static Fentetor.Apps.Common.Resources.AppResourcesCommon;

namespace Fentetor.App2.ViewModels
{
    public class EinstellungenViewModelBase : INotifyPropertyChanged
    {
        #region Einstellungsvariablen

        private string _firmenId;
        private string _kennwort;
        private string _geraeteId;

        private readonly IApp _app;
        protected readonly IDatabaseService _sqdb;
        protected readonly Konfig _konfig;
        protected readonly Logger _logger;
        private readonly IEinstellungenEditService _einstellungEditService;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string FirmenId
        {
            get => _firmenId;
            set
            {
                // Assigning null always raises PropertyChanged, even when the field is already
                // null. Other values are compared with Equals.
                if (value == null || !value.Equals(_firmenId))
                {
                    _firmenId = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Kennwort
        {
            get => _kennwort;
            set
            {
                if (value == null || !value.Equals(_kennwort))
                {
                    _kennwort = value;
                    OnPropertyChanged();
                }
            }
        }

        public string GeraeteId
        {
            get => _geraeteId;
            set
            {
                if (value == null || !value.Equals(_geraeteId))
                {
                    _geraeteId = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Entsperrwort { get; set; }
        public bool GuiEntsperrt { get; set; }

        /// <summary>
        /// Key for decrypting scanned QR codes. It is separate from Konfig.PwFuerDaten, which
        /// decrypts the stored password.
        /// </summary>
        private readonly string PwFuerCodes = "<CODE_PASSWORD_PLACEHOLDER>";

        public EinstellungenViewModelBase(IApp app, IDatabaseService sqdb, Konfig konfig, Logger logger, IEinstellungenEditService einstellungEditService)
        {
            _app = app;
            _sqdb = sqdb;
            _konfig = konfig;
            _logger = logger;
            _einstellungEditService = einstellungEditService;

            // Because this runs in the constructor, overrides of LadeEinstellungen execute before
            // any subclass constructor body.
            DatenNeuLaden();
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Daten neu laden...
        /// </summary>
        public void DatenNeuLaden()
        {
            LadeZugangsdaten();
            LadeEinstellungen();
        }

        /// <summary>
        /// Lade die Logindaten.
        /// </summary>
        private void LadeZugangsdaten()
        {
            // Any exception stops loading at that point. Fields assigned before it keep their new
            // values; later ones keep their previous values.
            try
            {
                var firmenId = _konfig.Get<int>(Konfig.FirmenId);
                // A stored id of 0 is shown as an empty field rather than "0".
                FirmenId = firmenId != 0 ? firmenId.ToString() : "";

                var kennwort = _konfig.Get<string>(Konfig.Kennwort);
                // The password is stored as AES-encrypted Base64 and decrypted with
                // Konfig.PwFuerDaten.
                Kennwort = SystemCryptoFunctions.DecryptAesFromBase64(kennwort, Konfig.PwFuerDaten);

                var geraeteId = _konfig.Get<int>(Konfig.GeraeteId);
                GeraeteId = geraeteId != 0 ? geraeteId.ToString() : "";
            }
            catch (Exception)
            {
            }
        }

        protected virtual void LadeEinstellungen()
        {
        }

        #endregion

        /// <summary>
        /// Hier werden die Einstellungen gespeichert und es wird überprüft, ob ein Benutzerwechsel vorgenommen wird
        /// </summary>
        public async Task SpeichernAsync()
        {
            // All three login fields must be non-blank; otherwise nothing is saved and the main
            // page is not set.
            if (string.IsNullOrWhiteSpace(FirmenId) || string.IsNullOrWhiteSpace(Kennwort) ||
                string.IsNullOrWhiteSpace(GeraeteId))
            {
                return;
            }

            try
            {
                // Without master data, login and settings are stored without deleting anything,
                // and a fresh transfer is triggered.
                if(!_app.HatStammdaten())
                {
                    _logger.Info(GetType(), "SpeichernAsync(), keine Stammdaten vorhanden");
                    AenderungenSpeichern(false);
                    SpeichereEinstellungen();

                    _app.DatenuebertragungDatenNeuLaden();
                }
                else if (!ZugangsdatenGeaendert())
                {
                    _logger.Info(GetType(), "SpeichernAsync(), Zugangsdaten unverändert");
                    AenderungenSpeichern(false);
                    SpeichereEinstellungen();
                    _app.DatenNeuLaden();
                }
                else if (HatOffeneDaten())
                {
                    _logger.Info(GetType(), "SpeichernAsync(), nicht übertragene Daten vorhanden -> Popup");
                    // If the user declines, nothing is saved, but the main page is still set
                    // afterwards.
                    if (await _app.ShowAlert(PopupWarnung, EinstellungenUnfertigeBuchungen, ButtonJa, ButtonNein))
                    {
                        _logger.Info(GetType(), "SpeichernAsync(), Benutzer hat Löschen nicht übertragener Daten bestätigt.");
                        // On both login-change paths SpeichereEinstellungen is not called; only
                        // the login data is stored, together with the deletion.
                        AenderungenSpeichern(true);

                        _app.DatenuebertragungDatenNeuLaden();
                    }
                }
                else
                {
                    _logger.Info(GetType(), "SpeichernAsync(), Benutzer wird gewechselt, keine offenen Buchungen\n-> Datenbank wird gelöscht");
                    AenderungenSpeichern(true);

                    _app.DatenuebertragungDatenNeuLaden();
                }
                
                // Reached on every path except the blank-field return and an exception.
                await _app.SetzeMainPageAsync();
            }
            catch (Exception ex)
            {
                // Every exception is shown as an error popup with its message. This includes a
                // FormatException from int.Parse on non-numeric ids.
                await _app.ShowAlert(PopupFehler, ex.Message);
            }
        }

        private void AenderungenSpeichern(bool loescheDb)
        {
            if (loescheDb)
            {
                // When deleting, media and resource files are removed before the new login is
                // stored. SpeichereZugangsdaten also receives the flag.
                CleanUpFunctions.CleanUpMedien(0, false, _sqdb, _logger);
                var ressourcenMeldung = CleanUpFunctions.LoescheRessourcendateien(_sqdb);
                _logger.Info(GetType(), ressourcenMeldung);
            }

            // The ids are parsed with int.Parse. Non-numeric input throws here, and SpeichernAsync
            // catches it.
            _einstellungEditService.SpeichereZugangsdaten(loescheDb, int.Parse(FirmenId), Kennwort, int.Parse(GeraeteId));
        }

        protected virtual void SpeichereEinstellungen()
        {
            
        }

        /// <summary>
        /// Überprüft, ob der Anwender noch nicht übertragene Buchungen o. Medien hat.
        /// </summary>
        /// <returns>True, wenn noch kein Datenabgleich stattgefunden hat.</returns>
        public bool HatOffeneDaten()
        {
            // A booking counts as open when it is untransferred or has no end time, unless its
            // status is Gebucht. For example, a booking without Bis and with any other status is
            // open. The null-conditional operator treats a null result from the database as no
            // booking.
            var zeitbuchung = _sqdb.GetZeitbuchungen(n => (n.IstUebertragen == false || !n.Bis.HasValue) && n.Status != BusinessLayer.Domainmodel.EZeitbuchungStatus.Gebucht)?.FirstOrDefault();

            var media = _sqdb.GetMedien(m => m.IstUebertragen == false)?.FirstOrDefault();
            return zeitbuchung != null || media != null;
        }

        /// <summary>
        /// Es wird geprüft ob der Benutzer gewechselt wird.
        /// </summary>
        /// <returns>true wenn der benutzer gewechselt wird</returns>
        public bool ZugangsdatenGeaendert()
        {
            var firmenId = _konfig.Get<int>(Konfig.FirmenId);
            var geraeteId = _konfig.Get<int>(Konfig.GeraeteId);

            // The entered ids are compared with those stored in Konfig. The password is not
            // compared, so a change to the password alone counts as unchanged.
            return int.Parse(FirmenId) != firmenId || int.Parse(GeraeteId) != geraeteId;
        }

        public async Task ScanCodeAsync()
        {
            MobileBarcodeScanner scanner = new MobileBarcodeScanner();
            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat>
                {
                    ZXing.BarcodeFormat.QR_CODE
                }
            };
            // Only QR codes are accepted. A null result, such as from a cancelled scan, leaves all
            // fields unchanged.
            var result = await scanner.Scan(options);

            if (result != null)
            {
                try
                {
                    // The scanned text is Base64 AES ciphertext decrypted with PwFuerCodes, then
                    // parsed as JSON. If decrypting, parsing or converting fails, the three fields
                    // stay unchanged, a hint is shown and the exception type and message are
                    // logged.
                    var decrypted = SystemCryptoFunctions.DecryptAesFromBase64(result.Text, PwFuerCodes);
                    var jObject = JObject.Parse(decrypted);
                    var jZugangsdaten = jObject.ToObject<Zugangsdaten>();
                    FirmenId = jZugangsdaten.FirmenId.ToString();
                    Kennwort = jZugangsdaten.Kennwort;
                    GeraeteId = jZugangsdaten.GeraeteId.ToString();
                }
                catch (Exception ex)
                {
                    await _app.ShowAlert(PopupHinweis,
                        QRCodeKeineZugangsdaten);
                    _logger.Info(GetType(), $"Scannen fehlgeschlagen, {ex.GetType().Name}: {ex.Message}");
                }
            }
        }
        
        /// <summary>
        /// Shape of the decrypted QR payload, with the JSON keys firmenId, kennwort and geraeteId.
        /// </summary>
        public class Zugangsdaten
        {
            [JsonProperty("firmenId")]
            public int FirmenId;

            [JsonProperty("kennwort")]
            public string Kennwort;

            [JsonProperty("geraeteId")]
            public int GeraeteId;
        }
    }
}
