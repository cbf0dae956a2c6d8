// Stand-in for Xamarin.Forms' Android platform: runs the app's main thread as a work loop and
// answers the platform questions Xamarin.Forms asks (dispatch, timers, sizes, resources).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fentetor.AndroidHost
{
    /// <summary>The main thread: runs posted work in order until it is stopped.</summary>
    public sealed class Hauptthread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _arbeit = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public Hauptthread(Action nachJederArbeit)
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var arbeit in _arbeit.GetConsumingEnumerable())
                {
                    try
                    {
                        arbeit();
                        nachJederArbeit();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine($"Fehler auf dem Hauptthread: {ex}");
                    }
                }
            }) { IsBackground = true, Name = "Hauptthread" };
            _thread.Start();
        }

        public bool IstHauptthread => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => Einreihen(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Ausfuehren(() => d(state));

        public void Einreihen(Action arbeit)
        {
            if (!_arbeit.IsAddingCompleted)
            {
                _arbeit.Add(arbeit);
            }
        }

        /// <summary>Runs the work on the main thread and waits for it.</summary>
        public void Ausfuehren(Action arbeit)
        {
            if (IstHauptthread)
            {
                arbeit();
                return;
            }
            var fertig = new TaskCompletionSource<bool>();
            Einreihen(() =>
            {
                try { arbeit(); fertig.SetResult(true); }
                catch (Exception ex) { fertig.SetException(ex); }
            });
            fertig.Task.GetAwaiter().GetResult();
        }

        public void Beenden() => _arbeit.CompleteAdding();
    }

    internal sealed class PlatformServices : IPlatformServices
    {
        private readonly Hauptthread _hauptthread;

        public PlatformServices(Hauptthread hauptthread) => _hauptthread = hauptthread;

        public bool IsInvokeRequired => !_hauptthread.IstHauptthread;

        /// <summary>
        /// The fixed value Android makes Device.RuntimePlatform checks in the app take their
        /// Android branches on this machine.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whereas the Android platform reports the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _hauptthread.Einreihen(action);

        public Ticker CreateTicker() => new Taktgeber(_hauptthread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }
        }

        /// <summary>
        /// The target element type and useOldSizes are ignored, whereas the Android platform's
        /// named sizes depend on both.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Header:
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored, so a cancelled stream request still runs to its end.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new System.Net.Http.HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => null;

        public void OpenUriAction(Uri uri) => Console.WriteLine($"Öffnen: {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _hauptthread.Einreihen(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public void QuitApplication() => _hauptthread.Beenden();

        /// <summary>
        /// Every view measures 100 by 40 whatever the constraints, whereas the Android platform
        /// measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));
    }

    internal sealed class Taktgeber : Ticker
    {
        private readonly Hauptthread _hauptthread;
        private Timer _timer;

        public Taktgeber(Hauptthread hauptthread) => _hauptthread = hauptthread;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _hauptthread.Einreihen(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    internal sealed class Geraeteinfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class Systemressourcen : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
