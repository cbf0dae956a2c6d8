/*
 * Code-behind for a page where employees are chosen as tiles, filtered by search text and saved as
 * a team for time booking. The constructor builds tiles sorted by last name from the shared
 * selection view model. In add mode it locks tiles of employees already in the first active team.
 * Typing restarts a 500 ms timer, and when it fires SearchAsync builds a filtered tile list on a
 * background task and hands it to the main thread. Saving writes the checked employees back to
 * both view models, may create a team, and then replaces this page with the time booking page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Fentetor.App2.ViewModels;
using Fentetor.App2.ViewModels.SubModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Timer = System.Timers.Timer;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KolonneMitarbeiterauswahlPage
    {
        #region Properties

        /// <summary>
        /// Replacing the collection raises a change notification so the bound tile list redraws.
        /// Changes to individual tiles need no replacement.
        /// </summary>
        public ObservableCollection<MitarbeiterKachelViewModel> Kacheln
        {
            get { return _kacheln; }
            set
            {
                _kacheln = value;
                OnPropertyChanged("Kacheln");
            }
        }

        public string Suchtext { get; set; }

        /// <summary>
        /// Marks that a search filter is applied, so a later empty search knows it must restore the
        /// full list.
        /// </summary>
        public bool Gefiltert
        {
            get { return _gefiltert; }
            set
            {
                _gefiltert = value;
                OnPropertyChanged("Gefiltert");
            }
        }

        /// <summary>
        /// Debounce timer for the search field. Its Elapsed handler runs off the UI thread.
        /// </summary>
        private readonly Timer _timer = new Timer(500);
        #endregion

        private readonly IApp _app;
        private readonly Logger _logger;
        private readonly KolonneMitarbeiterAuswahlViewModel _mavm;
        private readonly KolonneZeitbuchungViewModel _kzvm;
        private readonly bool _addMitarbeiter;

        private ObservableCollection<MitarbeiterKachelViewModel> _kacheln =
            new ObservableCollection<MitarbeiterKachelViewModel>();

        /// <summary>
        /// Full tile list sorted by last name. Searches and saving both read from this list, never
        /// from the filtered Kacheln.
        /// </summary>
        private List<MitarbeiterKachelViewModel> _alleMitarbeiter;
        private bool _gefiltert;

        public KolonneMitarbeiterauswahlPage(IApp app, Logger logger, KolonneMitarbeiterAuswahlViewModel mavm,
            KolonneZeitbuchungViewModel kzvm, bool addMitarbeiter = false)
        {
            // The page is its own binding source, so the XAML binds to Kacheln and Gefiltert.
            BindingContext = this;
            InitializeComponent();

            _app = app;
            _logger = logger;
            _mavm = mavm;
            _kzvm = kzvm;
            _addMitarbeiter = addMitarbeiter;

            _timer.Elapsed += T_Elapsed;
            // Starting and then disabling leaves the timer idle until the first text change
            // enables it.
            _timer.Start();
            _timer.Enabled = false;

            ZeigeMitarbeiterKacheln();

            if (Device.RuntimePlatform == "UWP")
            {
                SpeichernButton.Text = "";
                SpeichernButton.IconImageSource = "speichern.png";
            }
        }

        /// <summary>
        /// Fires once per pause in typing because the handler disables the timer first.
        /// </summary>
        private async void T_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Enabled = false;

            // A search needs at least two characters. Shorter text only resets the list, and only
            // if a filter is currently active.
            if (!string.IsNullOrEmpty(MitarbeiterSuche.Text) && MitarbeiterSuche.Text.Length > 1)
            {
                await SearchAsync(MitarbeiterSuche.Text);
            }
            else if (Gefiltert)
            {
                await SearchAsync("");
            }
        }

        /// <summary>
        /// Setzt die Liste der Anzeigeoption im XAML-Formular.
        /// </summary>
        private void ZeigeMitarbeiterKacheln()
        {
            _alleMitarbeiter = _mavm.AlleMaViewModels.OrderBy(ma => ma.Mitarbeiter.Nachname).ToList();
            var kacheln = new ObservableCollection<MitarbeiterKachelViewModel>();

            foreach (var maViewModel in _alleMitarbeiter)
            {
                var selectable = true;
                if (_addMitarbeiter)
                {
                    // Employees already in the first active team are locked, so they cannot be
                    // deselected or added twice.
                    if (_kzvm.AktiveTeams.Any())
                    {
                        selectable = _kzvm.AktiveTeams[0].Teammitglieder.All(ma => ma.Id != maViewModel.Mitarbeiter.Id);
                    }

                    // Pre-checks tiles for employees already in the current selection. Outside add
                    // mode, existing Ausgewaehlt values are kept and every tile stays changeable.
                    maViewModel.Ausgewaehlt = _kzvm.Kmavm.AusgewaehlteMaViewModels.Any(mv => mv.Mitarbeiter.Id == maViewModel.Mitarbeiter.Id);
                }

                maViewModel.AuswahlAenderbar = selectable;
                
                kacheln.Add(maViewModel);
            }

            Kacheln = kacheln;
        }

        private void AlleAuswaehlenBt_OnClicked(object sender, EventArgs e)
        {
            // Only changeable tiles are touched, so locked team members keep their state. Tiles
            // hidden by the current filter are not affected.
            Kacheln.Where(k => k.AuswahlAenderbar).ForEach(k => k.Ausgewaehlt = true);
        }

        private void AlleAbwaehlenBt_OnClicked(object sender, EventArgs e)
        {
            Kacheln.Where(k => k.AuswahlAenderbar).ForEach(k => k.Ausgewaehlt = false);
            OnPropertyChanged("Kacheln");
        }

        /// <summary>
        /// Weiter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Speichern_OnClicked(object sender, EventArgs e)
        {
            // Reads from the full list, so checked employees hidden by a search filter still
            // count.
            var listAusgMa = _alleMitarbeiter.Where(k => k.Ausgewaehlt).ToList();
            if (listAusgMa.Any())
            {
                _mavm.SpeichereAuswahl(listAusgMa);

                //Ausgewählte Mitarbeiter in den Listen vom KolonneZeitbuchungViewModel speichern!
                _kzvm.AlleAusgewaehltenMitarbeiter.Clear();
                _mavm.AusgewaehlteMaViewModels.ForEach(amvm => _kzvm.AlleAusgewaehltenMitarbeiter.Add(amvm.Mitarbeiter));

                //Mitarbeiterauswahl kann auch aus einem bestehenden Team heraus aufgerufen werden => _kzvm neu laden
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // Team data is reloaded on the main thread before deciding whether a new team
                    // is needed.
                    _kzvm.LadeAktiveTeams();
                });

                // A new team is created unless members are being added to an existing active team.
                if (!_addMitarbeiter || _kzvm.AktiveTeams.Count == 0)
                {
                    _kzvm.TeamAnlegen(_mavm.AusgewaehlteMaViewModels.Select(mkv => mkv.Mitarbeiter).ToList());
                }

                await Navigation.PushAsync(new KolonneZeitbuchungPage(_app, _logger, _kzvm, _mavm));

                if (_addMitarbeiter)
                {
                    // In add mode the first page on the navigation stack is dropped as well as
                    // this page, leaving the newly pushed booking page in place.
                    Navigation.RemovePage(Navigation.NavigationStack.First());
                }

                Navigation.RemovePage(this);
            }
            else
            {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.KeineMitarbeiterAusgewaehlt);
            }
        }

        private async Task SearchAsync(string searchText)
        {
            await Task.Run(() =>
            {
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    // An empty or blank search restores a copy of the full list and clears the
                    // filter flag.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Gefiltert = false;
                        Kacheln = new ObservableCollection<MitarbeiterKachelViewModel>(_alleMitarbeiter);
                    });
                    return;
                }

                Device.BeginInvokeOnMainThread(() => Gefiltert = true);

                var neueListe = new ObservableCollection<MitarbeiterKachelViewModel>();
                // Commas separate search terms, and a tile matches if any term matches. For
                // example, "mü, ab" gives the terms "mü" and "ab" after trimming.
                var suchbegriffe = searchText.ToLower().Split(',');

                foreach (MitarbeiterKachelViewModel maKachel in _alleMitarbeiter)
                {
                    var mitarbeiter = maKachel.Mitarbeiter;

                    foreach (string text in suchbegriffe)
                    {
                        var suchtext = text.Trim();

                        if (string.IsNullOrWhiteSpace(suchtext))
                            continue;

                        // Each term is matched case-insensitively as a substring of first name,
                        // last name or Kuerzel. A null Kuerzel counts as no match.
                        if (!mitarbeiter.Vorname.ToLower().Contains(suchtext) &&
                            !mitarbeiter.Nachname.ToLower().Contains(suchtext) &&
                            !(mitarbeiter.Kuerzel?.ToLower().Contains(suchtext) ?? false))
                            continue;

                        // A tile matched by several terms is added only once. Results keep the
                        // last-name order of the full list.
                        if (!neueListe.Contains(maKachel))
                        {
                            neueListe.Add(maKachel);
                        }
                    }
                }

                // The finished list is assigned on the main thread because Kacheln is bound to the
                // UI.
                Device.BeginInvokeOnMainThread(() => Kacheln = neueListe);
            });
        }

        private void MitarbeiterSuche_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Disabling and re-enabling restarts the 500 ms interval, so the search runs only
            // after typing pauses.
            _timer.Enabled = false;
            _timer.Enabled = true;
        }
    }
}
