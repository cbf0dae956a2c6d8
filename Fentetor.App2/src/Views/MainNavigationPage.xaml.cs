/*
 * Builds the app's master-detail shell: a side menu whose entries depend on configuration flags
 * and app state, and a detail area that is always a NavigationPage. The constructor stores the
 * services and calls UpdatePage, which builds the menu and then the start page. Tapping a menu
 * item maps its MenuId to a new page, or for Feierabend only runs a command, then replaces Detail,
 * clears the selection and closes the menu; errors are logged and shown as an alert.
 * CreateDefaultPage picks the start page for startup, the Zeitbuchung entry, unmatched entries and
 * back navigation. The back button lets a FentetorContentPage handle it first, then returns to the
 * default page or asks before closing the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.App2.Helper;
using Fentetor.App2.ModalPages;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    /// <summary>
    /// Master holds the menu ListView built by LadeMenue, and Detail holds a NavigationPage around
    /// the page chosen from the menu.
    /// </summary>
    public class MainNavigationPage : MasterDetailPage
    {
        /// <summary>
        /// Gives the employee name, the Kolonne flag and the view models handed to each page; they
        /// are read from it on every tap rather than cached here.
        /// </summary>
        private readonly App _app;
        private readonly IDatabaseService _database;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;

        /// <summary>
        /// fromHandauftrag only affects the first detail page, and reaches ZeitbuchungPage only
        /// when time booking is enabled and active and the app has no Kolonne.
        /// </summary>
        public MainNavigationPage(App app, IDatabaseService db, AppKonfig konfig, Logger logger, bool fromHandauftrag = false)
        {
            _app = app;
            _database = db;
            _konfig = konfig;
            _logger = logger;

            UpdatePage(fromHandauftrag);

            // On iOS tablets the swipe gesture that opens and closes the menu is turned off.
            if (Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet)
                IsGestureEnabled = false;
        }

        private void UpdatePage(bool fromHandauftrag)
        {
            // LadeMenue is public and can be called again to rebuild the menu; each call creates a
            // new ListView and reads configuration and app state afresh.
            LadeMenue();

            // OnBackButtonPressed casts Detail to NavigationPage, so every assignment to Detail
            // must wrap its page this way.
            Detail = new NavigationPage(CreateDefaultPage(fromHandauftrag))
            {
                BarTextColor = FentetorStyle.FarbeTextActionbar,
                BarBackgroundColor = Color.FromHex("#D1161D")
            };
        }

        public void LadeMenue()
        {
            // Each cell binds ImgSource, Titel and IsEnabled of a FentetorMenueItem; GetMenuItems
            // sets MenuId, ImgSource and Titel.
            var menuePage = new ListView
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundMenue,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemsSource = this.GetMenuItems(),
                ItemTemplate = new DataTemplate(typeof(CustomImageCell))
                {
                    Bindings = { { ImageCell.ImageSourceProperty, new Binding("ImgSource") }, { CustomImageCell.TextProperty, new Binding("Titel") }, { Cell.IsEnabledProperty, new Binding("IsEnabled") } }
                }
            };

            // A container one unit high in the action bar color that serves as a divider between
            // the employee header and the menu list.
            var topLine = new StackLayout
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundActionbar,
                HeightRequest = 1
            };

            var masterLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { GetMitarbeiterLayout(), topLine, menuePage }
            };

            // Padding is (left, top, right, bottom): Android gets 10 on the left and 40 on top,
            // UWP 0 and 20, iOS 0 and 40, with 10 on the right for all.
            var masterPage = new ContentPage
            {
                Title = AppResources.MenueTitel,
                Content = masterLayout,
                BackgroundColor = FentetorStyle.FarbeHintergrundMenue,
                IconImageSource = "menue_hamburger.png",
                Padding = new Thickness(Device.RuntimePlatform == Device.Android ? 10 : 0, Device.RuntimePlatform == Device.UWP ? 20 : 40, 10, 0)
            };
            Master = masterPage;

            // The handler is attached to this new ListView, so a rebuilt menu responds to taps
            // again.
            menuePage.ItemTapped += OnItemTapped;
        }

        /// <summary>
        /// Header row with an icon and the employee name; the name is copied once rather than
        /// bound, so it changes only when LadeMenue runs again.
        /// </summary>
        private StackLayout GetMitarbeiterLayout()
        {
            var mitarbeiterLabel = new Label
            {
                Text = _app.InfoViewModel.MitarbeiterName,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = FentetorStyle.FarbeTextMenue,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(8, 9)
            };

            var image = new Image
            {
                Scale = 0.7,
                Source = ImageSource.FromFile("menue_mitarbeiter.png"),
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.Start,
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(15, 9, 8, 9) : new Thickness(9),
                IsVisible = true,
            };

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal, Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { image, mitarbeiterLabel }
            };
        }

        /// <summary>
        /// The order of the Add calls sets the menu order. Datenuebertragung, Einstellungen and
        /// InfoSupport are always added. Example: time booking enabled and active, no Kolonne,
        /// forms off and no other feature flags gives Zeitbuchung, Feierabend, Datenuebertragung,
        /// Einstellungen, InfoSupport.
        /// </summary>
        private IEnumerable<FentetorMenueItem> GetMenuItems()
        {
            var result = new List<FentetorMenueItem>();

            if (_konfig.Get(AppKonfig.FeatureZeitbuchung) && _konfig.Get(AppKonfig.ZeiterfassungAktiv))
            {
                // With a Kolonne a single Kolonne entry replaces both Zeitbuchung and Feierabend,
                // and it keeps the Zeitbuchung title.
                if (_app.HatKolonne)
                {
                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Kolonne,
                        ImgSource = "menue_kolonne.png",
                        Titel = AppResources.MenueZeitbuchung
                    });
                }
                else
                {
                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Zeitbuchung,
                        ImgSource = "menue_zeitbuchung.png",
                        Titel = AppResources.MenueZeitbuchung
                    });

                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Feierabend,
                        ImgSource = "menue_feierabend.png",
                        Titel = AppResources.MenueFeierabend
                    });
                }
            }

            // On UWP the forms entry is left out whatever the flags say.
            if (Device.RuntimePlatform != Device.UWP && _konfig.Get(AppKonfig.FeatureFormular) && _konfig.Get(AppKonfig.FormularerfassungAktiv))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Formulare,
                    ImgSource = "menue_formulare.png",
                    Titel = AppResources.MenueFormulare
                });
            }

            result.Add(new FentetorMenueItem
            {
                MenuId = EMenuId.Datenuebertragung,
                ImgSource = "menue_datenuebertragung.png",
                Titel = AppResources.MenueDatenuebertragung
            });

            if (_konfig.Get(AppKonfig.FeatureMaterialerfassung))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Materialbuchung,
                    ImgSource = "menue_material.png",
                    Titel = AppResources.Materialbuchungen
                });
            }

            // Zeitdaten and Uebernachtungsbuchung each need their own flag as well as active time
            // booking.
            if (_konfig.Get(AppKonfig.FeatureZeitbuchung) && _konfig.Get(AppKonfig.ZeiterfassungAktiv))
            {
                if (_konfig.Get(AppKonfig.ZeitdatenAktiviert))
                {
                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Zeitdaten,
                        ImgSource = "menue_zeitdaten.png",
                        Titel = AppResources.MenueZeitdaten
                    });
                }

                if (_konfig.Get(AppKonfig.FeatureUebernachtung))
                {
                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Uebernachtungsbuchung,
                        ImgSource = "menue_uebernachtung.png",
                        Titel = AppResources.MenueUebernachtungsbuchung
                    });
                }
            }

            if (_konfig.Get(AppKonfig.FeatureTermin))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Terminliste,
                    ImgSource = "menue_terminlist.png",
                    Titel = AppResources.MenueTerminliste
                });
            }

            // Saldoliste also needs data in the view model at the moment the menu is built, so it
            // appears only after a rebuild once data exists.
            if (_konfig.Get(AppKonfig.FeatureSaldoliste) && _app.SaldolisteViewModel.DatenVorhanden)
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Saldoliste,
                    ImgSource = "menue_saldoliste.png",
                    Titel = AppResources.MenueSaldoliste
                });
            }

            if (_konfig.Get(AppKonfig.FeatureAnwesenheitsliste))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Anwesenheitsliste,
                    ImgSource = "menue_anwesenheitsliste.png",
                    Titel = AppResources.MenueAnwesenheitsliste
                });
            }

            // Handauftrag needs active time booking or active forms plus its own flag; unlike the
            // Formulare entry, this forms check does not exclude UWP.
            if ((_konfig.Get(AppKonfig.FeatureZeitbuchung) && _konfig.Get(AppKonfig.ZeiterfassungAktiv))
                || (_konfig.Get(AppKonfig.FeatureFormular) && _konfig.Get(AppKonfig.FormularerfassungAktiv)))
            {
                if (_konfig.Get<bool>(AppKonfig.FeatureHandauftrag))
                {
                    result.Add(new FentetorMenueItem
                    {
                        MenuId = EMenuId.Handauftrag,
                        ImgSource = "menue_handauftrag.png",
                        Titel = AppResources.MenueHandauftrag
                    });
                }
            }

            if (_konfig.Get(AppKonfig.FeatureFoto))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Fotos,
                    ImgSource = "menue_fotos.png",
                    Titel = AppResources.MenueFotos
                });
            }

            if (_konfig.Get(AppKonfig.FeatureUrlaubsantrag))
            {
                result.Add(new FentetorMenueItem
                {
                    MenuId = EMenuId.Urlaub,
                    ImgSource = "menue_urlaub.png",
                    Titel = AppResources.MenueUrlaubsantraege
                });
            }

            result.Add(new FentetorMenueItem
            {
                MenuId = EMenuId.Einstellungen,
                ImgSource = "menue_einstellungen.png",
                Titel = AppResources.MenueEinstellungen
            });

            result.Add(new FentetorMenueItem
            {
                MenuId = EMenuId.InfoSupport,
                ImgSource = "menue_info.png",
                Titel = Fentetor.Apps.Common.Resources.AppResourcesCommon.MenueInfoSupport
            });

            return result;
        }

        /// <summary>
        /// This async void event handler catches every exception itself, because nothing above it
        /// could observe one.
        /// </summary>
        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Declared outside the try so the catch block can name the page; if a page constructor
            // throws, it is still null and the unknown-entry text is used instead.
            Page nextDetailPage = null;

            try
            {
                // The cast relies on ItemsSource holding only FentetorMenueItem objects, which
                // GetMenuItems guarantees.
                switch (((FentetorMenueItem)e.Item).MenuId)
                {
                    case EMenuId.Zeitbuchung:
                        nextDetailPage = CreateDefaultPage();

                        break;

                    case EMenuId.Fotos:
                        nextDetailPage = new FotoListPage(_app.FotoViewModel, _app.DatenuebertragungViewModel, _logger, _app.ZeitbuchungViewModel, _app, _app.AuftragLeistungAuswahlViewModel);

                        break;

                    case EMenuId.Urlaub:
                        nextDetailPage = new UrlaubListPage(_app.UrlaubViewModel, _app.DatenuebertragungViewModel, _logger);

                        break;

                    case EMenuId.Feierabend:
                        // nextDetailPage stays null here, so Detail is kept and only the menu
                        // closes.
                        if (_app.ZeitbuchungViewModel.FeierabendBuchenCommand.CanExecute(null)) //if-Bedingung eigentlich unnötig, nur als Sicherheitsmaßnahme
                            _app.ZeitbuchungViewModel.FeierabendBuchenCommand.Execute(null);

                        break;

                    case EMenuId.Kolonne:
                        nextDetailPage = CreateKolonnePage();

                        break;

                    case EMenuId.Datenuebertragung:
                        nextDetailPage = new DatenuebertragungPage(_app, _app.DatenuebertragungViewModel, _logger);

                        break;

                    case EMenuId.Formulare:
                        nextDetailPage = CreateFormularPage();

                        break;

                    case EMenuId.Handauftrag:
                        nextDetailPage = new HandauftragPage(_app, _app.HandauftragViewModel, _logger);

                        break;

                    case EMenuId.Materialbuchung:
                        nextDetailPage = new MaterialbuchungenListPage(_app.MaterialbuchungenViewModel);

                        break;

                    case EMenuId.Einstellungen:
                        // && binds tighter than ||, so the test reads (forms enabled and active)
                        // or Termin; when it holds, user settings and system settings appear as
                        // tabs, otherwise only the system page is shown.
                        if (_konfig.Get(AppKonfig.FeatureFormular) && _konfig.Get(AppKonfig.FormularerfassungAktiv) || _konfig.Get(AppKonfig.FeatureTermin))
                        {
                            nextDetailPage = new EinstellungenTabbedPage
                            {
                                Children =
                                {
                                    new BenutzereinstellungenPage(_app.EinstellungenViewModel, _konfig),
                                    new EinstellungenSystemPage(_app, _app.EinstellungenViewModel, _konfig, _logger, false)
                                }
                            };
                        }
                        else
                        {
                            nextDetailPage = new EinstellungenSystemPage(_app, _app.EinstellungenViewModel, _konfig, _logger, false);
                        }

                        break;

                    case EMenuId.InfoSupport:
                        nextDetailPage = CreateInfoPage();

                        break;

                    case EMenuId.Zeitdaten:
                        nextDetailPage = new DataLoadPage(_app.ZeitdatenViewModel, false, _database, _konfig, _logger);

                        break;

                    case EMenuId.Saldoliste:
                        nextDetailPage = new SaldolistePage { BindingContext = _app.SaldolisteViewModel };

                        break;
                        
                    case EMenuId.Terminliste:
                        // Resets the shown date to now before the page is built, so the
                        // appointment list opens on the current day every time.
                        _app.TerminlisteViewModel.DatumAngezeigt = CommonFunctions.GetNow().ToDateTimeUnspecified();

                        nextDetailPage = new TerminlistePage(_app.TerminlisteViewModel);

                        break;

                    case EMenuId.Uebernachtungsbuchung:
                        nextDetailPage = new UebernachtungslistePage { BindingContext = _app.UebernachtungsbuchungViewModel };

                        break;

                    case EMenuId.Anwesenheitsliste:
                        // A null result means loading failed and the user has already seen an
                        // alert, so Detail stays unchanged.
                        var anwesenheitsListePage = await CreateAnwesenheitslistePageAsync();
                        if (anwesenheitsListePage != null)
                        {
                            nextDetailPage = anwesenheitsListePage;
                        }

                        break;

                    default:
                        nextDetailPage = CreateDefaultPage();

                        break;
                }

                // Null means the entry ran an action or failed quietly, so the current detail page
                // stays.
                if (nextDetailPage != null)
                {
                    Detail = new NavigationPage(nextDetailPage)
                    {
                        BarTextColor = FentetorStyle.FarbeTextActionbar,
                        BarBackgroundColor = Color.FromHex("#D1161D")
                    };
                }

                //SelectedItem im Menü zurücksetzen, damit wenn man das gleiche nochmal aufrüft es auch wieder klickbar ist
                ((ListView)sender).SelectedItem = null;

                // Closes the menu drawer so the new detail page is visible.
                IsPresented = false;
            }
            catch (Exception ex)
            {
                // GetType().Name gives the class name, for example FotoListPage, so the log and
                // alert show which page failed.
                string pageName = nextDetailPage != null ? nextDetailPage.GetType().Name : Fentetor.Apps.Common.Resources.AppResourcesCommon.LeistungUnbekannt;

                _logger.Error(this.GetType(), $"{ex.Message} beim Öffnen der DetailPage {pageName}: {ex.GetType().Name} @@@ {ex.StackTrace}");

                // MenueDetailPageFehler is formatted with the page name, the exception type name
                // and the message, in that order.
                await _app.ShowAlert(Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupFehler, string.Format(AppResources.MenueDetailPageFehler, pageName, ex.GetType().Name, ex.Message));
            }
        }
        
        /// <summary>
        /// Opens a wait popup, requests the attendance data, then builds the page bound to a new
        /// view model; returns null after logging and alerting on any failure. The finally block
        /// pops the popup on both paths.
        /// </summary>
        private async Task<ContentPage> CreateAnwesenheitslistePageAsync()
        {
            ContentPage newPage = null;

            try
            {
                // Unlike the other pages, this view model is created fresh on each call rather
                // than taken from _app.
                AnwesenheitslisteViewModel anwesenheitslisteViewModel = new AnwesenheitslisteViewModel(_database, _konfig, _logger, _app);

                var page = new WartePopupPage(Fentetor.App2.Resources.AppResources.Laedt, true);
                await _app.OeffnePopupPageAsync(page);
                // The page is built only after this request completes, so it never shows before
                // the data has loaded.
                await anwesenheitslisteViewModel.RequestAnwesenheitslisteAsync();
                
                AnwesenheitslistePage result = new AnwesenheitslistePage
                {
                    BindingContext = anwesenheitslisteViewModel
                };

                newPage = result;
            }
            catch (Exception ex)
            {
                string fehlerNachricht;
                string logInfo;
                bool istHinweis;
                bool enthaelt401;
                // Fills the message for the user, extra log text, whether the case is a notice
                // rather than an error, and whether a 401 was found.
                Helper.DatenuebertragungHelper.AnalysiereException(ex, out fehlerNachricht, out logInfo, out istHinweis, out enthaelt401);

                // Logged as a warning, with logInfo appended after the @@@ marker only when it is
                // not null.
                _logger.Warn(this.GetType(),
                    logInfo != null
                        ? $"{ex.GetType().Name} in CreateAnwesenheitslistePageAsync: {ex.Message} @@@ {logInfo}"
                        : $"{ex.GetType().Name} in CreateAnwesenheitslistePageAsync: {ex.Message}");

                // The wait popup is closed before the alert is shown.
                await _app.PopPopupPageAsync(false);
                // istHinweis chooses the alert title: the notice title when true, the error title
                // otherwise.
                await _app.ShowAlert((istHinweis ? Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupHinweis : Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupFehler), fehlerNachricht);

                newPage = null;
            }
            finally
            {
                await _app.PopPopupPageAsync(false);
            }

            return newPage;
        }

        /// <summary>
        /// Builds one of two Kolonne pages, both given the same two view models in swapped order.
        /// </summary>
        private ContentPage CreateKolonnePage()
        {
            // A new service is created on each call, so open team bookings are queried again every
            // time the page is built.
            var zeitService = new ZeitbuchungService(_database, _konfig, _logger);
            var anyTeambuchung = zeitService.GetOffeneTeambuchungen().Any();

            //Wenn Teambuchung besteht -> automatischer Sprung in KolonneZeitbuchungPage, andernfalls Mitarbeiterauswahl
            if (anyTeambuchung)
                return new KolonneZeitbuchungPage(_app, _logger, _app.KolonneZeitbuchungViewModel, _app.MitarbeiterAuswahlViewModel);

            return new KolonneMitarbeiterauswahlPage(_app, _logger, _app.MitarbeiterAuswahlViewModel, _app.KolonneZeitbuchungViewModel);
        }

        /// <summary>
        /// Order of choice: active time booking gives ZeitbuchungPage, or the Kolonne page when the
        /// app has a Kolonne; else active forms give FormularauswahlPage; else InfoPage. Example:
        /// time booking off and forms on gives FormularauswahlPage; both off gives InfoPage.
        /// </summary>
        private ContentPage CreateDefaultPage(bool fromHandauftrag = false)
        {
            //default Startseite und Menüpunkt "Zeitbuchung"
            if (_konfig.Get(AppKonfig.FeatureZeitbuchung) && _konfig.Get(AppKonfig.ZeiterfassungAktiv))
            {
                if (!_app.HatKolonne)
                    return new ZeitbuchungPage(_app.ZeitbuchungViewModel, fromHandauftrag, _app, _konfig, _logger);

                return CreateKolonnePage();
            }

            if (_konfig.Get(AppKonfig.FeatureFormular) && _konfig.Get(AppKonfig.FormularerfassungAktiv))
                return CreateFormularPage();

            return CreateInfoPage();
        }

        private ContentPage CreateFormularPage()
        {
            // Creates a new forms selection page on each call, passing the shared view models from
            // _app.
            return new FormularauswahlPage(_app, _app.FormularauswahlViewModel, _app.FormularViewModel, _app.ZeitdatenViewModel, _konfig, _logger, _database); 
        }

        private ContentPage CreateInfoPage()
        {
            // Builds the info page from the shared InfoViewModel, passing false.
            return new InfoPage(_app.InfoViewModel, false);
        }

        /// <summary>
        /// Always returns true, so the platform never handles back itself; the app closes only
        /// through CloseApp after the user confirms.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Relies on Detail always being a NavigationPage, which every assignment in this class
            // keeps.
            var currentPage = ((NavigationPage)Detail).CurrentPage;

            // A FentetorContentPage gets the first chance to handle back, for example to close its
            // own state; when it returns true nothing else happens.
            if (currentPage is FentetorContentPage contentPage)
            {
                // A FentetorContentPage gets the first chance to handle back; when it returns
                // true, nothing else happens.
                if (contentPage.OnNavigationBackButtonPressed())
                    return true;
            }

            // Only when the base page does not handle the press does the code choose between
            // returning to the default page and asking to exit.
            if (!base.OnBackButtonPressed())
            {
                // Built to compare its type with the current page; it is discarded if the exit
                // prompt is taken.
                var defaultPage = CreateDefaultPage();

                // Example: with time booking active and no Kolonne, back on FotoListPage returns
                // to ZeitbuchungPage, and back there brings the exit prompt. With time booking
                // off, back always brings the prompt.
                if (_konfig.Get(AppKonfig.FeatureZeitbuchung) && _konfig.Get(AppKonfig.ZeiterfassungAktiv) && currentPage.GetType() != defaultPage.GetType())
                {
                    Detail = new NavigationPage(defaultPage);
                }
                else
                {
                //Hinweisdialog zur Bestaetigung des Beendens
                    Device.BeginInvokeOnMainThread(async () =>
                {
                    // The dialog runs on the main thread after this method has already returned
                    // true; choosing the yes button closes the app through the platform service.
                    if (await DisplayAlert(Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupHinweis, Fentetor.Apps.Common.Resources.AppResourcesCommon.BeendenBestaetigen, Fentetor.Apps.Common.Resources.AppResourcesCommon.ButtonJa, Fentetor.Apps.Common.Resources.AppResourcesCommon.ButtonNein))
                    {
                        DependencyService.Get<IPlatformFunctions>().CloseApp();
                    }
                });
            }
            }

            // Marks the press as handled in every case.
            return true;
        }
    }
}
