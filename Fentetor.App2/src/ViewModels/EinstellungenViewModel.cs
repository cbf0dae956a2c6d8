/*
 * Edits the app's synchronisation and capture settings on top of the login handling in the base
 * class. The base constructor calls the overridden LadeEinstellungen, which copies each value from
 * the Konfig store into a property. SpeichereEinstellungen writes them all back and persists the
 * store to the database. SpeichernCommand saves the settings, reloads the app data and returns to
 * the main page. Each property is read and written under the same key; some keys belong to Konfig
 * and the rest to AppKonfig.
 */
using System;
using System.Windows.Input;
using Fentetor.App2.Services;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer.Common.Interfaces;

namespace Fentetor.App2.ViewModels
{
    public class EinstellungenViewModel : EinstellungenViewModelBase
    {
        private readonly IApp _app;
        
        private int _abgleichAppstartMinuten;

        public bool AbgleichArbeitsbeginnZeitdaten { get; set; }
        public bool AbgleichArbeitsbeginnStammdaten { get; set; }
        public bool AbgleichNachBuchungZeitdaten { get; set; }
        public bool AbgleichNachBuchungStammdaten { get; set; }
        public bool AbgleichAppstart { get; set; }

        /// <summary>
        /// Stored in whole minutes. AbgleichAppstartTimeSpan reads and writes the same field.
        /// </summary>
        public int AbgleichAppstartMinuten
        {
            get => _abgleichAppstartMinuten;
            set => _abgleichAppstartMinuten = value;
        }

        public TimeSpan AbgleichAppstartTimeSpan
        {
            get => TimeSpan.FromMinutes(_abgleichAppstartMinuten);
            // Fractional minutes are truncated. A TimeSpan of 90 seconds stores 1 and reads back
            // as 60 seconds.
            set => _abgleichAppstartMinuten = (int)value.TotalMinutes;
        }

        public bool AbgleichArbeitsendeZeitdaten { get; set; }
        public bool AbgleichArbeitsendeStammdaten { get; set; }
        public bool AbgleichMedienMitZeitdaten { get; set; }
        public bool AbgleichMedienNurWLAN { get; set; }
        public int Bemerkungsfeld { get; set; }
        public bool PositionAktiv { get; set; }
        public int ZeitdatenTage { get; set; }
        public bool ZeitdatenAktiviert { get; set; }
        public bool ZeiterfassungAktiv { get; set; }
        public bool FormularerfassungAktiv { get; set; }
        public bool BenutzerFormularPausenmeldung { get; set; }
        public bool TageOhneTermineUeberspringen { get; set; }
        public ICommand SpeichernCommand { get; }

        public EinstellungenViewModel(IApp app, IDatabaseService sqdb, Konfig konfig, Logger logger, IEinstellungenEditService einstellungEditService) : base(app, sqdb, konfig, logger, einstellungEditService)
        {
            _app = app;

            // Speichern is async void, so the command returns at the first await while the save
            // continues.
            SpeichernCommand = new Xamarin.Forms.Command(Speichern);
        }

        private async void Speichern()
        {
            // This path stores only the settings. Unlike SpeichernAsync in the base class, it
            // neither stores the login data nor checks for a user change.
            SpeichereEinstellungen();
            _app.DatenNeuLaden();
            await _app.SetzeMainPageAsync();
        }

        /// <summary>
        /// Lade die Einstellungen aus der Datenbank.
        /// </summary>
        protected override void LadeEinstellungen()
        {
            // Runs from the base constructor before this class's constructor body. Only base
            // fields such as _konfig and _logger are assigned by then; _app is still null.
            _logger.Info(GetType(), $"Lade Einstellungen aus der {nameof(AppKonfig)}");

            AbgleichArbeitsbeginnZeitdaten = _konfig.Get<bool>(AppKonfig.AbgleichArbeitsbeginnZeitdaten);
            AbgleichArbeitsbeginnStammdaten = _konfig.Get<bool>(AppKonfig.AbgleichArbeitsbeginnStammdaten);
            AbgleichNachBuchungZeitdaten = _konfig.Get<bool>(AppKonfig.AbgleichNachBuchungZeitdaten);
            AbgleichNachBuchungStammdaten = _konfig.Get<bool>(AppKonfig.AbgleichNachBuchungStammdaten);
            // AbgleichAppstart, AbgleichAppstartMinuten and AbgleichMedienNurWLAN use keys from
            // Konfig; all other settings use AppKonfig keys.
            AbgleichAppstart = _konfig.Get<bool>(Konfig.AbgleichAppstart);
            AbgleichAppstartMinuten = _konfig.Get<int>(Konfig.AbgleichAppstartMinuten);
            AbgleichArbeitsendeZeitdaten = _konfig.Get<bool>(AppKonfig.AbgleichArbeitsendeZeitdaten);
            AbgleichArbeitsendeStammdaten = _konfig.Get<bool>(AppKonfig.AbgleichArbeitsendeStammdaten);
            AbgleichMedienMitZeitdaten = _konfig.Get<bool>(AppKonfig.AbgleichMedienMitZeitdaten);
            AbgleichMedienNurWLAN = _konfig.Get<bool>(Konfig.AbgleichMedienNurWLAN);
            Bemerkungsfeld = _konfig.Get<int>(AppKonfig.Bemerkungsfeld);
            PositionAktiv = _konfig.Get<bool>(AppKonfig.PositionAktiv);
            ZeitdatenTage = _konfig.Get<int>(AppKonfig.ZeitdatenTage);
            ZeitdatenAktiviert = _konfig.Get<bool>(AppKonfig.ZeitdatenAktiviert);
            BenutzerFormularPausenmeldung = _konfig.Get<bool>(AppKonfig.BenutzerFormularPausenmeldung);
            FormularerfassungAktiv = _konfig.Get<bool>(AppKonfig.FormularerfassungAktiv);
            ZeiterfassungAktiv = _konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv);
            TageOhneTermineUeberspringen = _konfig.Get<bool>(AppKonfig.TageOhneTermineUeberspringen);
        }

        protected override void SpeichereEinstellungen()
        {
            _logger.Info(GetType(), $"Speichere Einstellungen in {nameof(AppKonfig)} und DB");

            _konfig.Set(AppKonfig.AbgleichArbeitsbeginnZeitdaten, AbgleichArbeitsbeginnZeitdaten);
            _konfig.Set(AppKonfig.AbgleichArbeitsbeginnStammdaten, AbgleichArbeitsbeginnStammdaten);
            _konfig.Set(AppKonfig.AbgleichNachBuchungZeitdaten, AbgleichNachBuchungZeitdaten);
            _konfig.Set(AppKonfig.AbgleichNachBuchungStammdaten, AbgleichNachBuchungStammdaten);
            _konfig.Set(Konfig.AbgleichAppstart, AbgleichAppstart);
            _konfig.Set(Konfig.AbgleichAppstartMinuten, AbgleichAppstartMinuten);
            _konfig.Set(AppKonfig.AbgleichArbeitsendeZeitdaten, AbgleichArbeitsendeZeitdaten);
            _konfig.Set(AppKonfig.AbgleichArbeitsendeStammdaten, AbgleichArbeitsendeStammdaten);
            _konfig.Set(AppKonfig.AbgleichMedienMitZeitdaten, AbgleichMedienMitZeitdaten);
            _konfig.Set(Konfig.AbgleichMedienNurWLAN, AbgleichMedienNurWLAN);
            _konfig.Set(AppKonfig.Bemerkungsfeld, Bemerkungsfeld);
            _konfig.Set(AppKonfig.PositionAktiv, PositionAktiv);
            _konfig.Set(AppKonfig.ZeitdatenTage, ZeitdatenTage);
            _konfig.Set(AppKonfig.ZeitdatenAktiviert, ZeitdatenAktiviert);
            _konfig.Set(AppKonfig.BenutzerFormularPausenmeldung, BenutzerFormularPausenmeldung);
            _konfig.Set(AppKonfig.TageOhneTermineUeberspringen, TageOhneTermineUeberspringen);
            _konfig.Set(AppKonfig.FormularerfassungAktiv, FormularerfassungAktiv);
            _konfig.Set(AppKonfig.ZeiterfassungAktiv, ZeiterfassungAktiv);

            // The values are persisted to the database only by this call, after all Set calls have
            // run.
            _konfig.Speichern(_sqdb);
        }
    }
}
