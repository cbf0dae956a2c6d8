/*
 * Gets the device position through Android's LocationManager, requesting live updates from both
 * the GPS and network providers. RequestPosition must run first: it resets the stored result,
 * records the required accuracy and maximum age, registers this object as listener and starts a
 * one-shot timer. OnLocationChanged drops fixes outside the age window, keeps the newest one,
 * raises UpdatePositionEvent for it, and ends the measurement early once a fix is 40 m or better.
 * OnTimer, under the shared lock, unregisters the listener, stops the timer and raises
 * ProcessPositionEvent with the final fix or a status. The permission and last-known-position
 * methods stand apart from this cycle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Fentetor.App2.Functions;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Units;
using NodaTime;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Accuracy = Android.Locations.Accuracy;
using ReadOnly = Fentetor.BusinessLayer.Domainmodel.ReadOnly;

namespace Fentetor.App2.Droid.PlatformServices
{
    public class GeolocatorAndroid : Java.Lang.Object, ILocationListener, IGeolocator
    {
        private LocationManager _locMan;
        private Timer _timer;
        private TaggedInt<Meter> _genauigkeit;
        private TaggedInt<Sekunden> _maxAlterSek;
        private IGeoposition _letzteKoord;
        public event ProcessPositionHandler UpdatePositionEvent;
        public event ProcessPositionHandler ProcessPositionEvent;

        private readonly object _locationSync = new object();

        /// <summary>
        /// Androidinternes Genauigkeit ist 40m, damit die Messung schnell abgebrochen (erfolgreich abgeschlossen) werden kann,
        /// falls ein Messergebnis aus Netzwerkauswertung unter 40m vorliegt.
        /// </summary>
        private readonly TaggedInt<Meter> _interneGenauigkeit = 40;

        private void CreateLocationManager()
        {
            // The manager is created lazily and reused; if no current activity exists it stays
            // null, so the next call tries again and the later null-conditional calls do nothing.
            if (_locMan != null)
                return;

            Activity activity = CrossCurrentActivity.Current.Activity;
            _locMan = (LocationManager)activity?.GetSystemService(Context.LocationService)!;
        }

        public async Task<bool> ShouldShowRationalePopupAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
            // Any status other than Granted (denied, unknown, restricted) counts as needing the
            // rationale popup.
            return status != PermissionStatus.Granted;
        }

        public async Task<EPositionStatus> GetPositionActiveAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

            if (status != PermissionStatus.Granted)
            {
                Console.WriteLine($"Currently does not have Location permissions, requesting permissions");
                // The permission request is marshalled to the main thread, where
                // Xamarin.Essentials shows its system dialog.
                status = await ThreadingFunctions.RunOnMainThread(async () => 
                    await Permissions.RequestAsync<Permissions.LocationAlways>());
                if (status != PermissionStatus.Granted)
                {
                    Console.WriteLine($"Location permission denied, can not get positions async.");
                    return EPositionStatus.KeineBerechtigung;
                }
            }

            CreateLocationManager();

            var lCriteria = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            var provider = _locMan?.GetBestProvider(lCriteria, true);

            // The passive provider only passes on fixes that other requests produce, so it is
            // treated like having no provider at all.
            var locEnabled = provider != null && provider != LocationManager.PassiveProvider;
            return locEnabled ? EPositionStatus.Aktiv : EPositionStatus.KeinProvider;
        }

        public Task<ReadOnly.IErfassteGeoposition> GetLastPositionAsync()
        {
            CreateLocationManager();

            var lCriteria = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            var provider = _locMan?.GetBestProvider(lCriteria, true);
            if (provider == null)
                return Task.FromResult<ReadOnly.IErfassteGeoposition>(null);

            // The last known fix is returned without the age check that OnLocationChanged applies,
            // so it may be arbitrarily old.
            var pos = _locMan.GetLastKnownLocation(provider);
            if (pos == null)
                return Task.FromResult<ReadOnly.IErfassteGeoposition>(null);

            ReadOnly.IErfassteGeoposition result = new ErfassteGeoposition(
                new Geokoordinate(pos.Latitude, pos.Longitude), 
                Instant.FromUnixTimeMilliseconds(pos.Time), 
                ((double)pos.Accuracy).Tagged<Meter>(), 
                provider);
            return Task.FromResult(result);
        }

        public void RequestPosition(Duration timeout, TaggedInt<Meter> genauigkeit, Duration maxAlter)
        {
            CreateLocationManager();

            // Whole seconds only, truncated: a 2.5 s timeout becomes 2 s, and anything under 1 s
            // becomes 0, so no timer starts and only a fix of 40 m or better ends the measurement.
            var timeoutSek = timeout.BclCompatibleTicks / NodaConstants.TicksPerSecond;
            _maxAlterSek      = (int) (maxAlter.BclCompatibleTicks / NodaConstants.TicksPerSecond);

            // Placeholder result: if the timer fires before any fix is accepted,
            // ProcessPositionEvent reports Timeout.
            _letzteKoord = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Timeout);

            var lCriteria = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            var provider = _locMan?.GetBestProvider(lCriteria, true);

            if (provider == null || provider == LocationManager.PassiveProvider)
            {
                var status = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Inaktiv);
                ProcessPositionEvent?.Invoke(status);                     
                return;
            }

            lock (_locationSync)
            {
                _genauigkeit = genauigkeit;
                // Both providers are registered whichever one GetBestProvider picked; minTime and
                // minDistance of 0 deliver every update, with callbacks on the main looper.
                _locMan.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, this, Looper.MainLooper);
                _locMan.RequestLocationUpdates(LocationManager.NetworkProvider, 0, 0, this, Looper.MainLooper);

                if (timeoutSek > 0)
                    _timer = new Timer(OnTimer, null, timeoutSek * 1000, 0);
            }
        }

        public void OnLocationChanged(Location newLocation)
        {
            var now = Java.Util.Calendar.Instance.TimeInMillis;
            // Accepted fixes must be strictly newer than now minus the maximum age and strictly
            // older than now: with maxAlter 30 s and now 1,000,000 ms, only times between 970,000
            // and 999,999 pass.
            var minTimeInMilliSeconds = now - (int)(_maxAlterSek * (TaggedInt<Sekunden>)1000);
            var maxTimeInMilliSeconds = now;

            if ((newLocation.Time <= minTimeInMilliSeconds) || (newLocation.Time >= maxTimeInMilliSeconds))
                return;

            _letzteKoord = new ErfassteGeoposition(
                                new Geokoordinate(newLocation.Latitude, newLocation.Longitude),
                                Instant.FromUnixTimeMilliseconds(newLocation.Time), 
                                ((double)newLocation.Accuracy).Tagged<Meter>(),
                                newLocation.Provider);

            UpdatePositionEvent?.Invoke(_letzteKoord);

            // The early finish uses the fixed 40 m limit, not the requested accuracy, so with 20 m
            // requested a 35 m fix ends the measurement and OnTimer then reports it as Ungenau.
            if (newLocation.Accuracy <= (int)_interneGenauigkeit)
                OnTimer(null);
        }

        public void OnProviderDisabled(string provider)
        {
            Console.WriteLine($"OnProviderDisabled(), Provider={provider}");                    
        }

        public void OnProviderEnabled(string provider)
        {
            Console.WriteLine($"OnProviderEnabled(), Provider={provider}");        
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            Console.WriteLine($"OnStatusChanged(), Provider={provider}, Status={status}");                
        }

        private void OnTimer(object state)
        {
            lock (_locationSync)
            {
                _locMan?.RemoveUpdates(this);
                // Disables the timer so it does not fire again after an early finish triggered by
                // OnLocationChanged.
                _timer?.Change(Timeout.Infinite, 0);

                var letzteKoord = _letzteKoord;

                if (_letzteKoord is ErfassteGeoposition letzeGeo)
                {
                    // A fix is rejected only when it reports an accuracy larger than the requested
                    // one: with 50 m requested, 80 m becomes Ungenau, while 50 m or a reported 0
                    // are passed on unchanged.
                    if (letzeGeo.Genauigkeit.TryGet(out var accuracy) 
                        && accuracy > _genauigkeit 
                        && accuracy != default)
                    {
                        letzteKoord = new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Ungenau);
                    }
                }

                ProcessPositionEvent?.Invoke(letzteKoord);                      
            }
        }
    }
}
