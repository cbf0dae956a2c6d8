/*
 * Saves the access data for this device into the app configuration. When asked, it first resets
 * the database and the configuration defaults, then writes the company id, the encrypted password
 * and the device id. It persists the configuration through the database service and finally raises
 * EinstellungenChanged so subscribers can react to the new settings.
 */
using System;

using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.DatabaseLayer.Common.Interfaces;

using Fentetor.BusinessLayer.Functions;
using Fentetor.Apps.Common.Logging;

namespace Fentetor.App2.Services
{
    public class EinstellungenEditService : IEinstellungenEditService
    {
        public event EventHandler<EinstellungenChangedEventArgs> EinstellungenChanged;

        private readonly IDatabaseService _sqdb;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;

        public EinstellungenEditService (
            IDatabaseService database,
            AppKonfig konfig,
            Logger logger)
        {
            _sqdb = database;
            _konfig = konfig;
            _logger = logger;
        }

        public void SpeichereZugangsdaten(bool loescheDb, int firmenId, string kennwort, int geraeteId)
        {
            // The password argument is never interpolated; a fixed text appears in its place, so
            // the log carries only the flag and the ids.
            _logger.Info(GetType(), $"Speichere Zugangsdaten: {nameof(loescheDb)}={loescheDb} {nameof(firmenId)}={firmenId}, {nameof(kennwort)}=sagichnicht, {nameof(geraeteId)}={geraeteId}");

            // The reset runs before the Set calls, so SetDefaults cannot overwrite the three
            // values written below.
            if (loescheDb)
            {
                _sqdb.InitializeDb();
                _konfig.SetDefaults();
            }

            _konfig.Set(Konfig.FirmenId, firmenId);
            // The password is kept only as AES ciphertext in Base64, encrypted with
            // Konfig.PwFuerDaten.
            _konfig.Set(Konfig.Kennwort, SystemCryptoFunctions.EncryptAesToBase64(kennwort, Konfig.PwFuerDaten));
            _konfig.Set(Konfig.GeraeteId, geraeteId);

            // Saving comes after all three Set calls, so one Speichern call covers them all.
            _konfig.Speichern(_sqdb);

            // The event fires only after Speichern has returned, so handlers see the saved values.
            OnEinstellungenChanged(new EinstellungenChangedEventArgs("Zugangsdaten geändert"));
        }

        protected virtual void OnEinstellungenChanged(EinstellungenChangedEventArgs e)
        {
            // With no subscribers the null-conditional call does nothing.
            this.EinstellungenChanged?.Invoke(this, e);
        }
    }
}
