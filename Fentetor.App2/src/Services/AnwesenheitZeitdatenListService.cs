/*
 * Loads one employee's time bookings for a date range from the server and converts each into an
 * IZeitbuchung through the database factory. It then groups the bookings by the calendar day they
 * start on. GetZeitdatenlisteAsync walks the range backwards from its last day to its first, using
 * _tag as the cursor. For each day it adds a ZeitdatenDetailsViewModel to _zdvmList, or null if
 * the day has no bookings. _zdvmList is created once per instance and never cleared, so every call
 * returns the same collection and later calls append to it.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Functions;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Fentetor.App2.Services
{
    #region Zeitdaten

    public class AnwesenheitZeitdatenListService
    {
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly int _mitarbeiterId;
        private LocalDate _tag;

        private readonly ObservableCollection<ZeitdatenDetailsViewModel> _zdvmList = new ObservableCollection<ZeitdatenDetailsViewModel>();

        public AnwesenheitZeitdatenListService(IDatabaseService db, AppKonfig konfig, int mitarbeiterId)
        {
            _db = db;
            _konfig = konfig;
            _mitarbeiterId = mitarbeiterId;
        }

        public async Task<ObservableCollection<ZeitdatenDetailsViewModel>> GetZeitdatenlisteAsync(IClosedLocalDateInterval range)
        {
            var zeitlisteService = await ProcessRequestZeitdatenAsync(_mitarbeiterId, range);

            // The walk starts at the last day, so entry i belongs to range.Bis minus i days; e.g.
            // for the 1st to the 3rd, the entries are for the 3rd, the 2nd and the 1st.
            _tag = range.Bis;

            var zeitlist = CreateListIZeitbuchungFromServiceItem(zeitlisteService);

            // The loop runs until the start day has been processed, so every day of the range
            // gets an entry.
            do
            {
                // Matches the full calendar date of the booking start.
                var templist = zeitlist.Where(z => z.Von.Date == _tag).ToList();
                // Bookings that start outside the range are never matched, and a booking that runs
                // past midnight appears only under its start day.
                NeueListeVerarbeiten(templist, _tag); //Übergibt eine Liste für 1 Tag von 00:00 - 23:59
                // The do-while body runs at least once, so a range whose end lies before its start
                // still yields one entry for range.Bis.
                _tag = _tag.Minus(Period.FromDays(1));
            }
            while (_tag >= range.Von);

            return _zdvmList;
        }

        //erstellt einen handler für die webserviceanfragen
        private static WebServiceRequestHandler CreateHandler(Konfig konfig)
        {
            var firmenId = konfig.Get<int>(Konfig.FirmenId);
            var compPw = SystemCryptoFunctions.DecryptAesFromBase64(konfig.Get<string>(Konfig.Kennwort), Konfig.PwFuerDaten);
            var mitarbeiterId = konfig.Get<int>(Konfig.GeraeteId);
            var geraetetyp = EGeraetetyp.FentetorApp2;

            return new WebServiceRequestHandler(firmenId, compPw, mitarbeiterId, geraetetyp, CommonFunctions.PackVersionAsInteger(typeof(AnwesenheitZeitdatenListService).GetTypeInfo().Assembly));
        }

        private async Task<IReadOnlyCollection<ZeitbuchungWebServiceItem>> ProcessRequestZeitdatenAsync(int mitarbeiterId, IClosedLocalDateInterval range)
        {
            var serviceProvider = CreateHandler(_konfig);

            var request = new ZeitdatenDetailsWebserviceRequest
            {
                MitarbeiterId = mitarbeiterId,
                VonDatum = range.Von,
                BisDatum = range.Bis
            };

            // The handler fills ZeitdatenDetails on the request. Progress goes to an empty
            // handler, and the call cannot be cancelled.
            await serviceProvider.ProcessRequestsAsync(new List<IWebServiceRequest> {request}, new Progress<ProgressReport>(), CancellationToken.None);

            // When the server sends no bookings, a new empty list is returned, and the caller's
            // loop then adds one null entry per day.
            return request.ZeitdatenDetails.Any() ? request.ZeitdatenDetails : new List<ZeitbuchungWebServiceItem>();
        }

        public List<IZeitbuchung> CreateListIZeitbuchungFromServiceItem(IEnumerable<ZeitbuchungWebServiceItem> zeit)
        {
            var zeitbuchungList = new List<IZeitbuchung>();

            foreach (var zeitbuchung in zeit)
            {
                // Timestamps arrive as text, and long.Parse throws on text that is not an integer.
                // The start is required. The end, like the three optional Guid ids, is null when
                // its text is null.
                var vonZeit= CommonFunctions.GetZonedDateTimeFromLongAndString(long.Parse(zeitbuchung.VonTimeStamp), zeitbuchung.VonZeitzone);
                var bisZeit = zeitbuchung.BisTimeStamp != null ? CommonFunctions.GetZonedDateTimeFromLongAndString(long.Parse(zeitbuchung.BisTimeStamp), zeitbuchung.BisZeitzone) : (ZonedDateTime?)null;
                var handauftragsId = zeitbuchung.HandauftragsId != null ? Guid.Parse(zeitbuchung.HandauftragsId) : (Guid?)null;
                var teambuchungsId = zeitbuchung.TeambuchungId != null ? Guid.Parse(zeitbuchung.TeambuchungId) : (Guid?)null;
                var zeitbuchungsgruppeId = zeitbuchung.ZeitbuchungsgruppeId != null ? Guid.Parse(zeitbuchung.ZeitbuchungsgruppeId) : (Guid?)null;
                // Both positions are built only when the position feature is on; the flag is read
                // once for each position.
                var posVon = _konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert ? CommonFunctions.GeopositionFromParameters(zeitbuchung.PosVonBreite, zeitbuchung.PosVonLaenge, zeitbuchung.PosVonZeitstempel, zeitbuchung.PosVonGenauigkeit, zeitbuchung.PosVonStatus) : null;
                var posBis = _konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert ? CommonFunctions.GeopositionFromParameters(zeitbuchung.PosBisBreite, zeitbuchung.PosBisLaenge, zeitbuchung.PosBisZeitstempel, zeitbuchung.PosBisGenauigkeit, zeitbuchung.PosBisStatus) : null;

                // Each booking gets the status EZeitbuchungStatus.ServerDaten. A Uuid that is not
                // a valid Guid makes Guid.Parse throw, which stops the whole conversion.
                var zb = _db.CreateZeitbuchung(Guid.Parse(zeitbuchung.Uuid), (AuftragId?)zeitbuchung.AuftragsId,
                                                                     handauftragsId, new LeistungId(zeitbuchung.LeistungsId), new RessourceId(zeitbuchung.ErfasserId),
                                                                     new RessourceId(zeitbuchung.MitarbeiterId), zeitbuchung.OrdnerBezeichnung, zeitbuchung.AuftragsBezeichnung, zeitbuchung.HandauftragsBezeichnung,
                                                                     zeitbuchung.LeistungsBezeichnung, zeitbuchung.Bemerkung, teambuchungsId, zeitbuchungsgruppeId, vonZeit, bisZeit, posVon, posBis,
                                                                     zeitbuchung.IstFeierabend, true, EZeitbuchungStatus.ServerDaten, zeitbuchung.AusserHaus,
                                                                     zeitbuchung.GefahreneKilometer);

                zeitbuchungList.Add(zb);
            }
            return zeitbuchungList;
        }

        private void NeueListeVerarbeiten(IReadOnlyCollection<IZeitbuchung> zeitlist, LocalDate von)
        {
            // The null entry keeps the day's slot, so list positions still match days when nothing
            // was booked.
            if (!zeitlist.Any())
            {
                _zdvmList.Add(null);
                return;
            }
            // The service types are loaded for every day with bookings. The pause ids and the
            // unpaid ids go to the view model together with that day's bookings.
            var leistung = _db.GetAlleLeistungen().ToList();
            var leistungsidpause = leistung.Where(l => l.IstPause).Select(ll => ll.Id).ToList();
            var leistungsidUnbezahlt = leistung.Where(l => !l.IstBezahlt).Select(l => l.Id).ToList();

            // The day is passed as a DateTime at midnight with unspecified kind.
            var zeitdatenDetailsViewModel = new ZeitdatenDetailsViewModel(von.ToDateTimeUnspecified(), zeitlist, leistungsidpause, leistungsidUnbezahlt);

            _zdvmList.Add(zeitdatenDetailsViewModel);
        }
    }
    #endregion
}
