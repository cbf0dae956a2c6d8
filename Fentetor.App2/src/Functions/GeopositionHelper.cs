/*
 * Handles location lookup for time bookings: decides from platform and configuration whether a
 * position search runs, tells the user through alerts when permission or a provider is missing,
 * starts position requests and turns a position into display text. SetzeStatusPositionssucheAsync
 * returns a flag that is false whenever search is off or blocked, together with a matching
 * not-captured position. Positions arrive through the two handlers attached to the platform
 * IGeolocator by StartePositionsermittlung.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.Apps.Common.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.Logging;
using NodaTime;
using System;
using Fentetor.Utils.Containers;
using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.Units;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using System.Globalization;
using Fentetor.Apps.Common.Resources;

namespace Fentetor.App2.Functions
{
    public class GeopositionHelper
    {
        /// <summary>
        /// Fetched and subscribed on the first StartePositionsermittlung call, then reused for
        /// later requests.
        /// </summary>
        private IGeolocator _locator;
        private readonly IAlertHandler _alerts;
        private readonly Logger _logger;
        private readonly Apps.Common.Konfiguration.Konfig _konfig;

        public GeopositionHelper(IAlertHandler alerts, Logger logger, Apps.Common.Konfiguration.Konfig konfig)
        {
            _alerts = alerts;
            _logger = logger;
            _konfig = konfig;
        }

        public async Task<(bool positionSuche, IGeoposition geo)> SetzeStatusPositionssucheAsync()
        {
            // Search is on only outside UWP and when both FeaturePosition and PositionAktiv are
            // configured true.
            var positionSuche = Device.RuntimePlatform != Device.UWP && _konfig.Get<bool>(AppKonfig.FeaturePosition) && _konfig.Get<bool>(AppKonfig.PositionAktiv);

            // Result when search is off: a not-captured position with status Inaktiv.
            IGeoposition geo = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Inaktiv);

            if (positionSuche)
            {
                var locator = DependencyService.Get<IGeolocator>();

                // An explanation alert comes first when the platform asks for a rationale.
                if (await locator.ShouldShowRationalePopupAsync())
                {
                    await _alerts.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ZeitbuchungStandortErklaerung);
                }

                // Aktiv keeps the search on; KeineBerechtigung or any other status shows an alert,
                // marks the position Gesperrt and turns the search off.
                var enabled = await locator.GetPositionActiveAsync();

                if (enabled == EPositionStatus.Aktiv)
                {
                    _logger.Info(GetType(), "Positionsermittlung aktiv und Berechtigung OK");
                    geo = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Aktiv);
                }
                else if (enabled == EPositionStatus.KeineBerechtigung)
                {
                    _logger.Warn(GetType(), "Positionsermittlung aktiv, aber Berechtigung fehlt!");
                    // iOS gets its own wording for granting location access.
                    await _alerts.ShowAlert(AppResourcesCommon.PopupHinweis, Device.RuntimePlatform == Device.iOS ? AppResources.ZeitbuchungStandortZugriffGewaehrenIOS : AppResources.ZeitbuchungStandortZugriffGewaehren);
                    geo = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Gesperrt);
                    positionSuche = false;
                }
                else
                {
                    _logger.Warn(GetType(), "Positionsermittlung aktiv, aber kein passender Provider!");
                    await _alerts.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ZeitbuchungStandortAktivieren);
                    geo = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Gesperrt);
                    positionSuche = false;
                }
            }
            else
            {
                _logger.Info(GetType(), "Positionsermittlung nicht aktiv");
            }
 
            return (positionSuche, geo);
        }

        public void StartePositionsermittlung(ProcessPositionHandler updatePositionListener, ProcessPositionHandler processPositionListener)
        {
            _logger.Debug(GetType(), $"StartePositionsermittlung()");

            try
            {
                // The three limits are read from configuration on every call, so changes apply to
                // the next request; timeout and maximum age are in seconds, accuracy in meters.
                Duration timeout = Duration.FromSeconds(_konfig.Get<int>(AppKonfig.PositionTimeoutSekunden));                                                     // wie lange maximal auf die Positionsermittlung gewartet wird
                int genauigkeitMeter = _konfig.Get<int>(AppKonfig.PositionGenauigkeitMeter);                                                             // Genauigkeit in Meter
                Duration maxAlterPosition = Duration.FromSeconds(_konfig.Get<int>(AppKonfig.PositionMaxAlterSekunden));                                  // maximales Alter der Ermittlung

                // Handlers are attached only on the first call; listeners passed on later calls
                // are not subscribed and the first ones stay attached.
                if (_locator == null)
                {
                    _locator = DependencyService.Get<IGeolocator>();
                    _locator.UpdatePositionEvent += updatePositionListener;
                    _locator.ProcessPositionEvent += processPositionListener;
                }

                _locator.RequestPosition(timeout, genauigkeitMeter, maxAlterPosition);
            }
            catch (Exception e)
            {
                // Exceptions are logged with type, message and stack trace and not rethrown.
                _logger.Error(GetType(), $"{e.GetType().Name}: {e.Message} @@@ {e.StackTrace}");
            }
        }

        public static string UpdateStandortText(IGeoposition pos, bool beendet)
        {
            // No position gives an empty string, without the Standort prefix.
            if (pos == null) return "";

            // Remains the searching text for a captured position without accuracy and for other
            // position types.
            string standortInfo = AppResources.Suche;

            // bei erfassten Positionsdaten ist die Genauigkeit zu zeigen 
            if (pos is ErfassteGeoposition posErfasst)
            {
                posErfasst.Genauigkeit.TryGet(out TaggedDouble<Meter> genauigkeitMeter);

                if (genauigkeitMeter != default)
                {
                    // beendet picks the final text or the one saying the search continues; the
                    // accuracy in meters fills the placeholder.
                    standortInfo = string.Format(beendet ? AppResources.PositionAufGenau : AppResources.PositionAufGenauSucheWeiter, genauigkeitMeter.Value);
                }
            }
            else if (pos is NichtErfassteGeoposition posNichtErfasst)
            {
                standortInfo = GetGeopositionString(posNichtErfasst);
            }

            // Example: status Gesperrt gives Standort, a space, then the resource text for
            // PositionStatusGesperrt.
            return AppResources.Standort + " " + standortInfo;
        }

        public static string GetGeopositionString(IGeoposition position)
        {
            if (position is NichtErfassteGeoposition positionNichtErfasst)
            {
                // The key is built from the enum name, so Inaktiv looks up PositionStatusInaktiv;
                // ResourceManager.GetString returns null when the key is missing.
                return AppResources.ResourceManager.GetString("PositionStatus" + positionNichtErfasst.Status.ToString());
            }
            else if (position is ErfassteGeoposition positionErfasst)
            {                
				string formatString = AppResources.PositionAufGenau;
                // Uses the default accuracy value when none was captured, then formats it in the
                // current culture.
                double genauigkeit = positionErfasst.Genauigkeit.GetOrDefault().Value;
				return string.Format(formatString, genauigkeit.ToString(CultureInfo.CurrentCulture));
            }
            else if(position is UndefinierteGeoposition)
            {
                return AppResources.ZeitdatenLaufendeBuchung;
            }

            // falls es hier wider Erwarten doch noch andere Geoposition-Typen geben sollte
            return "";
        }

    }
}
