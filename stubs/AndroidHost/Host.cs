// Stand-in for the Android host (SplashActivity, MainActivity and Xamarin.Forms' Android platform):
// starts App on this machine the way MainActivity does and shows which page is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Fentetor.App2;
using Fentetor.App2.Droid.PlatformServices;
using Fentetor.Apps.Common.Droid.PlatformServices;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fentetor.AndroidHost
{
    public sealed class Host
    {
        private static readonly System.Reflection.PropertyInfo PlattformAktiv =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        private readonly TextWriter _ausgabe;
        private Page _angezeigt;

        /// <summary>The folder below which the app keeps its database, files and logs.</summary>
        public static string Datenordner { get; private set; }

        public Hauptthread Hauptthread { get; }

        public App App { get; private set; }

        /// <summary>Every alert shown, as "title: message".</summary>
        public List<string> Meldungen { get; } = new List<string>();

        /// <summary>The answer to an alert with two buttons (the user's tap); accept unless set otherwise.</summary>
        public Func<AlertArguments, bool> Bestaetigen { get; set; } = a => true;

        /// <summary>The button chosen in an action sheet; cancel unless set otherwise.</summary>
        public Func<ActionSheetArguments, string> Auswaehlen { get; set; } = a => a.Cancel;

        /// <summary>The page that is on screen: the top modal page, else the main page, each opened down to its current page.</summary>
        public Page Angezeigt => _angezeigt;

        private Host(TextWriter ausgabe)
        {
            _ausgabe = ausgabe;
            Hauptthread = new Hauptthread(SeiteAktualisieren);
        }

        /// <summary>Sets up the platform and starts the app on its main thread, as MainActivity.OnCreate does.</summary>
        public static Host Starte(string datenordner, TextWriter ausgabe)
        {
            Datenordner = Path.GetFullPath(datenordner);
            Directory.CreateDirectory(Datenordner);
            // The app's own platform services keep their files in the personal folder, which .NET
            // finds as HOME/Documents.
            Environment.SetEnvironmentVariable("HOME", Datenordner);
            Directory.CreateDirectory(Path.Combine(Datenordner, "Documents"));
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
            // The devices run in the German time zone; TZ, where set, names another.
            if (Environment.GetEnvironmentVariable("TZ") == null)
            {
                Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
                TimeZoneInfo.ClearCachedData();
            }

            var host = new Host(ausgabe);
            host.Hauptthread.Ausfuehren(() =>
            {
                Device.PlatformServices = new PlatformServices(host.Hauptthread);
                Device.Info = new Geraeteinfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(new[] { "SwipeView_Experimental" });
                DependencyService.Register<ISystemResourcesProvider, Systemressourcen>();
                DependencyService.Register<ISQLite, SQLiteAndroid>();
                DependencyService.Register<IFileAccess, Fentetor.App2.Droid.PlatformServices.FileAccess>();
                DependencyService.Register<IPlatformLogger, LoggerAndroid>();
                DependencyService.Register<ILocalize, Lokalisierung>();
                DependencyService.Register<IPopupHandler, Toasts>();
                DependencyService.Register<IPlatformFunctions, Plattformfunktionen>();
                DependencyService.Register<IGeolocator, KeinStandort>();
                DependencyService.Register<IImageScaler, Bildskalierung>();
                DependencyService.Register<IPicturePicker, Bildauswahl>();
                DependencyService.Register<IPrintService, PdfDrucker>();
                DependencyService.Register<IMobileBarcodeScannerFactory, Scannerfabrik>();
                DependencyService.Register<IDatenuebertragungTask, DatenuebertragungTask>();

                MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (seite, a) =>
                {
                    // An alert of an app that has ended (an earlier start in this process) is not shown.
                    Element oben = seite;
                    while (oben.Parent != null)
                    {
                        oben = oben.Parent;
                    }
                    if (oben is Application && oben != host.App)
                    {
                        return;
                    }
                    host.Melde($"Meldung: {a.Title}: {a.Message}");
                    host.Meldungen.Add($"{a.Title}: {a.Message}");
                    a.SetResult(a.Accept != null && host.Bestaetigen(a));
                });
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (seite, a) =>
                {
                    var wahl = host.Auswaehlen(a);
                    host.Melde($"Auswahl: {a.Title}: {string.Join(" | ", a.Buttons)} -> {wahl}");
                    a.SetResult(wahl);
                });

                // A new start has no popup open (the plugin keeps one popup stack a process).
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    PopupNavigation.Instance.PopAsync();
                }
                host.App = new App();
                Application.Current = host.App;
                host.App.SendStart();
            });
            return host;
        }

        /// <summary>Runs the work on the main thread, as a tap does, and waits for it.</summary>
        public T Auf<T>(Func<T> arbeit)
        {
            var ergebnis = default(T);
            Hauptthread.Ausfuehren(() => ergebnis = arbeit());
            return ergebnis;
        }

        public void Beenden()
        {
            Hauptthread.Ausfuehren(() => App?.SendSleep());
            for (var ende = DateTime.Now.AddSeconds(30); !DatenuebertragungTask.Laufend.IsCompleted && DateTime.Now < ende;)
            {
                DatenuebertragungTask.Laufend.Wait(TimeSpan.FromSeconds(1));
            }
            // MessagingCenter is one per process: a host started after this one answers the alerts alone.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Hauptthread.Beenden();
        }

        private void Melde(string text)
        {
            lock (_ausgabe)
            {
                _ausgabe.WriteLine(text);
            }
        }

        private void SeiteAktualisieren()
        {
            var seite = App?.MainPage;
            if (seite == null)
            {
                return;
            }
            // Popups lie above the modal pages.
            seite = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? seite.Navigation.ModalStack.LastOrDefault() ?? seite;
            while (true)
            {
                // The platform marks each page it shows as rendered; alerts of a page wait for it.
                PlattformAktiv.SetValue(seite, true);
                var innen = seite is IPageContainer<Page> container ? container.CurrentPage
                    : seite is FlyoutPage flyout ? flyout.Detail
#pragma warning disable CS0618
                    : seite is MasterDetailPage masterDetail ? masterDetail.Detail
#pragma warning restore CS0618
                    : null;
                if (innen == null)
                {
                    break;
                }
                seite = innen;
            }
            if (seite == _angezeigt)
            {
                return;
            }
            _angezeigt?.SendDisappearing();
            _angezeigt = seite;
            // The platform makes a renderer for each web view on the page it shows.
            foreach (var ansicht in Nachfahren(seite).OfType<Fentetor.Apps.Common.Views.HybridWebView>())
            {
                Webansicht.Verbinde(ansicht);
            }
            Melde($"Seite: {seite.GetType().Name}" + (string.IsNullOrEmpty(seite.Title) ? "" : $" \"{seite.Title}\""));
            seite.SendAppearing();
        }

        private static IEnumerable<Element> Nachfahren(Element element) =>
            new[] { element }.Concat(element.LogicalChildren.SelectMany(Nachfahren));
    }
}
