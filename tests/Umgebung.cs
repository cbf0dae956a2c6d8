using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Fentetor.AndroidHost;
using Fentetor.App2.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentetor.Tests
{
    /// <summary>
    /// The program as a user has it: the server replacement on a free port (once per run) and the app
    /// started by the Android host stand-in on an empty data folder.
    /// </summary>
    public sealed class Umgebung : IDisposable
    {
        public const string FirmenId = "4711";
        public const string Kennwort = "Test1234";

        private static readonly Lazy<string> ServerUrl = new Lazy<string>(StarteServer);
        private readonly StringWriter _ausgabe = new StringWriter();
        private readonly DateTime _gestartet;

        public Host Host { get; }

        public string Datenordner { get; } = Path.Combine(Path.GetTempPath(), $"fentetor-app-{Guid.NewGuid():N}");

        public Umgebung()
        {
            Environment.SetEnvironmentVariable("FENTETOR_GATEWAY", ServerUrl.Value);
            Host = Host.Starte(Datenordner, _ausgabe);
            _gestartet = DateTime.Now;
        }

        public string Ausgabe
        {
            get { lock (_ausgabe) return _ausgabe.ToString(); }
        }

        public void Dispose()
        {
            // The app opens its database again 20 s after its start to clean up (App.StarteCleanUpTasks),
            // in the personal folder that HOME names then; the next test's app must not be started
            // into that, so this one keeps HOME until its clean-up has run.
            var rest = _gestartet.AddSeconds(22) - DateTime.Now;
            if (rest > TimeSpan.Zero)
            {
                Thread.Sleep(rest);
            }
            Host.Beenden();
            // A transfer that is still running may write into the folder for a moment.
            for (var versuch = 0; Directory.Exists(Datenordner) && versuch < 10; versuch++)
            {
                try { Directory.Delete(Datenordner, true); }
                catch (IOException) { Thread.Sleep(500); }
            }
        }

        /// <summary>Waits until the condition, checked on the main thread, holds.</summary>
        public void WarteBis(Func<bool> bedingung, string was)
        {
            for (var ende = DateTime.Now.AddSeconds(60); DateTime.Now < ende; Thread.Sleep(50))
            {
                if (Host.Auf(bedingung))
                {
                    return;
                }
            }
            var texte = Host.Auf(() => string.Join(" | ", Nachfahren(Host.Angezeigt).OfType<Label>().Select(l => l.Text)));
            throw new TimeoutException($"Nicht erreicht: {was}\n{Ausgabe}\n{texte}");
        }

        public T Seite<T>() where T : Page
        {
            WarteBis(() => Host.Angezeigt is T, typeof(T).Name);
            return (T)Host.Angezeigt;
        }

        /// <summary>The settings job: enters the access data on the first start and saves them, as a user's taps do.</summary>
        public void Anmelden(string geraeteId = "105", string kennwort = Kennwort)
        {
            var seite = Seite<EinstellungenSystemPage>();
            Host.Auf(() =>
            {
                var vm = (Fentetor.App2.ViewModels.EinstellungenViewModel)seite.BindingContext;
                vm.FirmenId = FirmenId;
                vm.Kennwort = kennwort;
                vm.GeraeteId = geraeteId;
                ((IMenuItemController)seite.ToolbarItems.Single()).Activate();
                return true;
            });
        }

        /// <summary>Taps an entry of the main menu.</summary>
        internal void Menue(EMenuId eintrag)
        {
            WarteBis(() => Host.App.MainPage is MainNavigationPage, "Hauptmenü");
            Host.Auf(() =>
            {
                var liste = Nachfahren(((MainNavigationPage)Host.App.MainPage).Master).OfType<ListView>().First();
                var index = liste.ItemsSource.Cast<FentetorMenueItem>().ToList().FindIndex(m => m.MenuId == eintrag);
                liste.NotifyRowTapped(index, null);
                return true;
            });
        }

        /// <summary>An element and all below it.</summary>
        public static System.Collections.Generic.IEnumerable<Element> Nachfahren(Element element) =>
            new[] { element }.Concat(element.LogicalChildren.SelectMany(Nachfahren));

        /// <summary>Runs the work with the process in another time zone (TZ), then puts the zone back.</summary>
        public static void InZeitzone(string zeitzone, Action arbeit)
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", zeitzone);
            TimeZoneInfo.ClearCachedData();
            try
            {
                arbeit();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        /// <summary>All that the server replacement holds from the apps (GET /test/gehalten).</summary>
        public static Newtonsoft.Json.Linq.JObject Gehalten()
        {
            using (var http = new System.Net.Http.HttpClient())
            {
                return Newtonsoft.Json.Linq.JObject.Parse(http.GetStringAsync(ServerUrl.Value + "/test/gehalten").Result);
            }
        }

        /// <summary>The app's database file.</summary>
        public string Datenbankdatei => Path.Combine(Datenordner, "Documents", "FentetorApp2.db3");

        private static string StarteServer()
        {
            var zertifikat = Environment.GetEnvironmentVariable("SSL_CERT_FILE")
                ?? throw new InvalidOperationException("SSL_CERT_FILE nennt die Datei, in die der Server sein Zertifikat schreibt (README).");
            var server = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/Server/bin/Debug/net10.0/Fentetor.Server.dll"));
            var prozess = Process.Start(new ProcessStartInfo("dotnet")
            {
                ArgumentList = { server, "--urls", "https://127.0.0.1:0", "--zertifikat", zertifikat },
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => prozess.Kill();
            string zeile;
            while ((zeile = prozess.StandardOutput.ReadLine()) != null)
            {
                var stelle = zeile.IndexOf("Now listening on: ", StringComparison.Ordinal);
                if (stelle >= 0)
                {
                    new Thread(() => prozess.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
                    new Thread(() => prozess.StandardError.ReadToEnd()) { IsBackground = true }.Start();
                    return zeile.Substring(stelle + "Now listening on: ".Length).Trim();
                }
            }
            throw new InvalidOperationException("Der Server ist nicht gestartet.");
        }
    }
}
