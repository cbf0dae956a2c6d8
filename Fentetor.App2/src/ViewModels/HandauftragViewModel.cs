/*
 * Validates a name the user typed for a new manual order, creates and stores the order if no
 * stored order has that name, then refreshes the views that list orders and navigates on. Every
 * outcome that stops creation (empty name, name too long, duplicate name, exception) ends in a
 * popup alert instead of a thrown exception.
 */
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Resources;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using System.Threading.Tasks;
using System.Linq;
using System;
using Fentetor.App2.ViewModels.SubModels;

namespace Fentetor.App2.ViewModels
{
    public class HandauftragViewModel
    {
        /// <summary>
        /// The limit applies to the trimmed name; a 260-character trimmed name is rejected with an
        /// alert that reports 10 surplus characters.
        /// </summary>
        private const int MaxLaengeBezeichnung = 250;

        private readonly App _app;
        private readonly IDatabaseService _database;
        private readonly Logger _logger;

        public string HandauftragBezeichnung { get; set; }

        public HandauftragViewModel(App app, IDatabaseService db, Logger logger)
        {
            _app = app;
            _database = db;
            _logger = logger;
            HandauftragBezeichnung = "";
        }

        public async Task ErzeugeHandauftragAsync()
        {
            try
            {
                // Trimming first makes a name of only spaces count as empty, and the
                // null-conditional call also turns a null name into the empty case.
                var bez = HandauftragBezeichnung?.Trim();
                if (string.IsNullOrEmpty(bez))
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.HandauftragNameEingeben);
                    return;
                }
                if (bez.Length > MaxLaengeBezeichnung)
                {
                    var zuviel = bez.Length - MaxLaengeBezeichnung;
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, string.Format(AppResources.HandauftragNameZuLang, zuviel));
                    return;
                }
                // The private overload returns false only when the name already exists, so that is
                // the only case reported here as a duplicate.
                if (!await ErzeugeHandauftragAsync(bez))
                {
                    _logger.Info(GetType(), $"Handauftrag '{bez}' bereits vorhanden");
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.HandauftragSchonVorhanden);
                }
            }
            catch (Exception e)
            {
                // Any exception from validation, storage, reloading or navigation is logged with
                // its stack trace and shown with its type and message; the method never rethrows.
                _logger.Error(GetType(), $"{e.GetType().Name}: {e.Message} @@@ {e.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler, string.Format(AppResources.HandauftragAnlegenFehler, e.GetType().Name, e.Message));
            }
        }

        /// <summary>
        /// The duplicate check uses exact, case-sensitive equality against every stored manual
        /// order. A new order gets a fresh Guid, parent id 0, status Neu and is marked as not
        /// transmitted. It is stored as a one-element list.
        /// </summary>
        private async Task<bool> ErzeugeHandauftragAsync(string bezeichnung)
        {
            if (_database.GetHandauftraege().Any(n => n.Bezeichnung == bezeichnung))
            {
                return false;
            }

            var neuerAuftrag = _database.CreateOrGetHandauftrag(uuid: System.Guid.NewGuid()
            , vaterId: 0
            , bezeichnung: bezeichnung
            , handauftragsstatus: Handauftragsstatus.Neu
            , istUebertragen: false);
            var auftraege = new System.Collections.Generic.List<IHandauftrag> { neuerAuftrag };
            _database.StoreHandauftraege(auftraege);
            _logger.Info(GetType(), $"Handauftrag Bezeichnung='{neuerAuftrag.Bezeichnung}', UUID='{neuerAuftrag.Uuid}' gespeichert");
            // Both reloads run before navigation so the pages reached next already contain the new
            // order.
            _app.ZeitbuchungViewModel.AuftragsbaumViewModel.DatenNeuLaden();
            _app.KolonneZeitbuchungViewModel.DatenNeuLaden();
            await _app.SetzeMainPageNachHandauftragAnlegen();
            return true;
        }
    }
}
