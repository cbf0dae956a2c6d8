/*
 * Builds the attendance overview. It loads every employee from the local database, asks the server
 * for attendance over the last given number of days, and turns each employee plus its matching
 * server entry into one IAnwesenheit. GetAnwesenheitslisteAsync stores the day count in
 * _zurueckTage first, because both the server request and the text for employees without an entry
 * read it. ProcessAnwesenheit fills the texts per status with help from PruefeVaterId and
 * GetFehlzeitbuchungDauer, and the result is sorted by status, absence name and employee name.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Functions;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Fentetor.App2.Resources.AppResources;
using static Fentetor.BusinessLayer.WebServiceAccess.Items.AnwesenheitslisteWebServiceItem;

namespace Fentetor.App2.Services
{
    #region Anwesenheit

    public class AnwesenheitService
    {
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        /// <summary>
        /// Day count of the latest GetAnwesenheitslisteAsync call, kept as a field so the request
        /// and the per-employee texts use the same value.
        /// </summary>
        private int _zurueckTage;

        public AnwesenheitService(IDatabaseService db, AppKonfig konfig)
        {
            _db = db;
            _konfig = konfig;
        }

        //holt alle Anwesenheiten vom Server, verarbeitet die Daten
        public async Task<List<IAnwesenheit>> GetAnwesenheitslisteAsync(int zurueckTage)
        {
            _zurueckTage = zurueckTage;

            // The local employee list decides who appears: server entries for employees missing
            // here are dropped, and employees without a server entry still get a row.
            var alleMitarbeiter = _db.GetAlleMitarbeiter();
            var anwesenheitsliste = await RequestAnwesenheitsliste();

            var anwList = new List<IAnwesenheit>();

            foreach (var mitarbeiter in alleMitarbeiter)
            {
                // SingleOrDefault throws if the server sends two entries for one employee; no
                // entry yields null, which ProcessAnwesenheit turns into the undefined status.
                var anwesenheit = anwesenheitsliste.SingleOrDefault(z => z.MitarbeiterId == mitarbeiter.Id);
                anwList.Add(ProcessAnwesenheit(anwesenheit, mitarbeiter));
            }

            // Sorts by the enum order of the status first, then by the absence name (empty for
            // every status but absence), then by the full name.
            return new List<IAnwesenheit>(anwList
                .OrderBy(z => z.Anwesenheitsstatus)
                .ThenBy(z => z.FehlzeitBz)
                .ThenBy(z => z.Name));

        }

        // spart die Erstellung von einem ViewModel für Anwesenheiten und pack alle Daten in ein Anwesenheiten Interface
        private IAnwesenheit ProcessAnwesenheit(AnwesenheitslisteWebServiceItem anwesenheit, IMitarbeiter mitarbeiter)
        {
            // The absence types are read from the database again for each employee.
            var fehlzeiten = _db.GetAlleFehlzeiten();

            var geopositionsstring = "";
            var anwArbeitszeit = "";
            var anwAuftrag = "";
            var anwFehlzeit = "";
            var anwFehlzeitBz = "";
            var farbe = Color.Default;

            if (anwesenheit != null)
            {
                switch (anwesenheit.Anwesenheitsstatus)
                {
                    case AnwesenheitsstatusEnum.Anwesend:
                    case AnwesenheitsstatusEnum.Pause:
                        {
                            // Must run before the order text is read, because it appends the
                            // folder name to Auftragsbezeichnung on the server item.
                            PruefeVaterId(anwesenheit);
                            anwArbeitszeit = anwesenheit.Leistungsbezeichnung;
                            anwAuftrag = anwesenheit.Auftragsbezeichnung;
                            anwFehlzeit = string.Format(CommonFunctions.GetTimeIfTodayOrDateTime(anwesenheit.Zeit));
                            break;
                        }
                    case AnwesenheitsstatusEnum.Abwesend:
                        {
                            anwFehlzeit = string.Format(CommonFunctions.GetTimeIfTodayOrDateTime(anwesenheit.Zeit));
                            break;

                        }
                    case AnwesenheitsstatusEnum.Fehlzeit:
                        {
                            anwFehlzeit = GetFehlzeitbuchungDauer(anwesenheit);
                            var fz = fehlzeiten.SingleOrDefault(z => z.Id == anwesenheit.FehlzeitId);
                            anwFehlzeitBz = fz.Bezeichnung;
                            farbe = fz.Farbe;
                            break;
                        }
                }

                // Position text is built only when the position feature is on in the app
                // configuration; otherwise Koordinate stays empty.
                if (_konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert)
                {
                    geopositionsstring = GeopositionHelper.GetGeopositionString(CommonFunctions.GeopositionFromParameters(anwesenheit.PosBreite, anwesenheit.PosLaenge, anwesenheit.PosZeitstempel, anwesenheit.PosGenauigkeit, anwesenheit.PosStatus));
                }
            }
            else
            {
                // A blank item carries the undefined status so the object construction below reads
                // the status the same way for every employee; the time text fills the day count
                // into MehrAls, e.g. 14 for a 14-day request.
                anwesenheit = new AnwesenheitslisteWebServiceItem();
                anwesenheit.Anwesenheitsstatus = AnwesenheitsstatusEnum.Undefiniert;
                anwFehlzeit = string.Format(MehrAls, _zurueckTage.ToString());
            }

            var anw = new Anwesenheit
            {
                MitarbeiterId = mitarbeiter.Id,
                Name = mitarbeiter.VollerName,
                Auftrag = anwAuftrag,
                Leistung = anwArbeitszeit,
                Zeitangabe = anwFehlzeit,
                FehlzeitBz = anwFehlzeitBz,
                Koordinate = geopositionsstring,
                FehlzeitFarbe = farbe,
                Anwesenheitsstatus = anwesenheit.Anwesenheitsstatus
            };

            return anw;

        }

        /// <summary>
        /// Prüft, ob der Vater des Auftrags ein Ordner ist, und hängt den Namen vom Ordner noch an die Auftragsbezeichnung an.
        /// </summary>
        /// <param name="ah"></param>
        private void PruefeVaterId(AnwesenheitslisteWebServiceItem ah)
        {
            var auftrag = _db.GetAuftragById(ah.AuftragId);
            // A missing order gives a null parent, and a parent id of 0 also counts as no folder,
            // so only a real parent id is looked up.
            var auftragsparent = auftrag?.VaterId;

            if (auftragsparent.HasValue && auftragsparent != 0)
            {
                var auftragsordner = _db.GetAuftragsordnerById(auftragsparent);
                var auftragsordnerBezeichnung = auftragsordner.Bezeichnung;
                // Example: order text Montage with folder Halle becomes Montage, a line break,
                // then " (Halle)".
                ah.Auftragsbezeichnung += "\n (" + auftragsordnerBezeichnung + ")";
            }
        }

        /// <summary>
        /// holt die Daten der Datenbuchung Dauer/Zeitraum von für die AnwesenheitsView.FehlzeitView dazu 
        /// </summary>
        /// <param name="anwesenheit"></param>
        /// <returns></returns>
        private string GetFehlzeitbuchungDauer(AnwesenheitslisteWebServiceItem anwesenheit)
        {
            string fehlzeit;
            // Full and half days map to fixed resource texts; the other two cases build the text
            // from the item's own values.
            switch (anwesenheit.Tagesbewertung)
            {
                case TagesbewertungEnum.GanzerTag:
                    fehlzeit = UrlaubsantragGanzerTag;
                    break;
                case TagesbewertungEnum.HalberTag:
                    fehlzeit = UrlaubsantragHalberTag;
                    break;
                case TagesbewertungEnum.Dauer:
                    // Example: 135 minutes gives 2:15 h, with the minutes padded to two digits.
                    fehlzeit = $"{anwesenheit.FehlzeitDauerMinuten / 60:0}:{anwesenheit.FehlzeitDauerMinuten % 60:00} h";
                    break;
                case TagesbewertungEnum.VonUndBis:
                    // The t format shows FehlzeitVon and FehlzeitBis as short times in the current
                    // culture, between the from and to labels.
                    fehlzeit = string.Format("{0} {1:t} {2} {3:t}", ZeitbuchungVon, anwesenheit.FehlzeitVon, ZeitbuchungBis, anwesenheit.FehlzeitBis);
                    break;
                case TagesbewertungEnum.NichtFrei:
                default:
                    // NichtFrei and any unlisted value throw, and nothing in this class catches
                    // the exception, so one such entry makes the whole GetAnwesenheitslisteAsync
                    // call fail.
                    throw new InvalidOperationException();
            }
            return fehlzeit;
        }

        //Holt die Anwesenheitsliste vom Server
        private async Task<IReadOnlyCollection<AnwesenheitslisteWebServiceItem>> RequestAnwesenheitsliste()
        {

            var serviceProvider = CreateHandler(_konfig);

            var request = new AnwesenheitslisteWebServiceRequest
            {
                TageZurueck = _zurueckTage
            };

            // The handler fills the request's Anwesenheitsliste. Progress goes to an empty
            // handler, and the call cannot be cancelled.
            await serviceProvider.ProcessRequestsAsync(new List<IWebServiceRequest> { request }, new Progress<ProgressReport>(), CancellationToken.None);

            return request.Anwesenheitsliste;
        }

        //erstellt einen handler für die webserviceanfragen
        private static WebServiceRequestHandler CreateHandler(Konfig konfig)
        {
            var firmenId = konfig.Get<int>(Konfig.FirmenId);
            // The password is stored encrypted in the configuration and is decrypted with
            // Konfig.PwFuerDaten before it goes to the handler.
            var compPw = SystemCryptoFunctions.DecryptAesFromBase64(konfig.Get<string>(Konfig.Kennwort), Konfig.PwFuerDaten);
            var mitarbeiterId = konfig.Get<int>(Konfig.GeraeteId);
            var geraetetyp = EGeraetetyp.FentetorApp2;

            // The handler receives the device id from the configuration as its employee id, and a
            // version packed from the assembly that contains AnwesenheitslisteViewModel.
            return new WebServiceRequestHandler(firmenId, compPw, mitarbeiterId, geraetetyp, CommonFunctions.PackVersionAsInteger(typeof(AnwesenheitslisteViewModel).GetTypeInfo().Assembly));
        }

    }
    #endregion
}
