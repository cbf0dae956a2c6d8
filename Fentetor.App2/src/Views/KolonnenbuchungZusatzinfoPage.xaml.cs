/*
 * A page for adding extra details to an open team booking: an out-of-house switch, driven
 * kilometres and a remark that can be built from searchable text snippets. The constructor looks
 * up the service of the first time booking to decide which sections appear, loads snippets only
 * when remarks are shown, and then builds the grid. Typing in the search bar restarts a 500 ms
 * timer, and the snippet list is filtered on a background task once typing pauses. The toolbar
 * action writes the values back to the team view model, copies the remark onto every time booking
 * of the open team booking, stores those bookings and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using Fentetor.App2.Controls;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.DatabaseLayer.Common.Interfaces;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fentetor.App2.Views
{
    public class KolonnenbuchungZusatzinfoPage : ContentPage
    {
        readonly IApp _app;
        readonly TeamViewModel _team;
        readonly ITeambuchung _offeneTeambuchung;
        readonly IDatabaseService _database;

        readonly SearchBar _searchBar = new SearchBar();
        /// <summary>
        /// Debounce timer: its Elapsed event fires on a thread-pool thread 500 ms after the last
        /// restart.
        /// </summary>
        readonly System.Timers.Timer _timer = new System.Timers.Timer(500);

        /// <summary>
        /// Holds the full snippet list, and stays empty when remarks are hidden; search results are
        /// always filtered from this list.
        /// </summary>
        readonly List<ITextbaustein> _alleTextbausteine = new List<ITextbaustein>();

        SegmentedSwitchControl _ausserHausSsc;
        Label _labelVerfuegbar;
        ContentView _editorBemerkungView;

        /// <summary>
        /// These three flags are fixed in the constructor and decide which grid sections InitGui
        /// creates.
        /// </summary>
        readonly bool _zeigeAusserHausOption;
        readonly bool _zeigeKilometer;
        readonly bool _zeigeBemerkung;

        readonly bool _ausserHaus;
        int? _gefahreneKilometer;
        NumericEntry _entryKilometer;

        /// <summary>
        /// Stays null when the database has no snippets, because InitGui then never creates the
        /// list.
        /// </summary>
        StackLayout _bausteineSl;


        //-----------------------------------------------------------------------------
        public KolonnenbuchungZusatzinfoPage(TeamViewModel team, ITeambuchung offeneTeambuchung, bool zeigeBemerkung, IDatabaseService database, IApp app)
        {
            _app = app;
            _team = team;
            _offeneTeambuchung = offeneTeambuchung;
            _database = database;

            // ILeistung holen für das zu entscheiden, ob der "Ausser Haus"-Segmentedswitch angezeigt wird oder nicht
            var leistung = _database.GetLeistung(_offeneTeambuchung.Zeitbuchungen.First().LeistungsId);
            // The out-of-house switch is shown only for these two employee-input meal-allowance
            // modes.
            _zeigeAusserHausOption = leistung.Verpflegungsmehraufwand == Fentetor.BusinessLayer.Domainmodel.Enums.EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus ||
                                     leistung.Verpflegungsmehraufwand == Fentetor.BusinessLayer.Domainmodel.Enums.EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette;

            _ausserHaus = _team.AusserHaus;

            _gefahreneKilometer = _team.GefahreneKilometer;
            _zeigeKilometer = leistung.IstFahrzeitRelevant;

            _zeigeBemerkung = zeigeBemerkung;

            if (_zeigeBemerkung)
            {
                // Nur, wenn Bemerkungen angezeigt werden - lade die Textbausteine/Textvorlagen
                _alleTextbausteine = _database.GetAlleTextbausteine().ToList();
            }

            // Start followed by Enabled = false registers the handler but leaves the timer idle
            // until the first search keystroke.
            _timer.Elapsed += Elapsed;
            _timer.Start();
            _timer.Enabled = false;

            InitGui();
        }

        //-----------------------------------------------------------------------------
        #region Suche
        async void Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling first makes each restart fire only once, so an idle page does not keep
            // searching.
            _timer.Enabled = false;

            // Single characters are ignored: "a" triggers nothing, while "ab" filters the list.
            if (!string.IsNullOrEmpty(_searchBar.Text) && _searchBar.Text.Length > 1)
            {
                await SearchAsync(_searchBar.Text);
            }
            else if (_searched)
            {
                await SearchAsync("");
                _searched = false;
            }
        }
        /// <summary>
        /// Set after a filtered list has been shown, so clearing the search restores the full list
        /// only once.
        /// </summary>
        bool _searched = false;

        void SearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            // Switching the timer off and on restarts the 500 ms interval, so the search runs only
            // after typing pauses.
            _timer.Enabled = false;
            _timer.Enabled = true;
        }

        async Task SearchAsync(string searchText)
        {
            await Task.Run(() =>
            {
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    // Item sources must be changed on the UI thread, since this code runs inside
                    // Task.Run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        BindableLayout.SetItemsSource(_bausteineSl, _alleTextbausteine);
                    });
                }
                else
                {
                    // Case-insensitive substring match: "dach" finds a snippet whose text is
                    // "Dachrinne reinigen".
                    var filteredItems = _alleTextbausteine.Where(tb => tb.Text.ToLower().Contains(searchText.ToLower())).ToList();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        BindableLayout.SetItemsSource(_bausteineSl, filteredItems);
                    });
                    _searched = true;
                }
            });
        }
        #endregion Suche
        //-----------------------------------------------------------------------------
        #region Aufbau der Seite
        void InitGui()
        {
            Title = AppResources.ZeitbuchungZusatzinformationen;

            // The page style, label styles and the out-of-house switch style come from application
            // resources looked up by key.
            Style = (Style)Application.Current.Resources["pageStyle"];
            BindingContext = _team;

            _searchBar.Placeholder = AppResourcesCommon.Suche;
            _searchBar.TextChanged += SearchBarTextChanged;
            _searchBar.BackgroundColor = FentetorStyle.FarbeHintergrundPage;

            // Beginnt mit "Ausser Haus SSC"
            var aussHausLabel = new Label { Text = AppResources.AusserHaus };
            aussHausLabel.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            aussHausLabel.VerticalTextAlignment = TextAlignment.Center;

            // The switch starts from the team's stored out-of-house value.
            _ausserHausSsc = new SegmentedSwitchControl { Style = (Style)Application.Current.Resources["AusserHausSegmentedStyle"], Checked = _ausserHaus };

            // "Gefahrene Kilometer:"-Label + Entry
            var wegkilometerLabel = new Label { Text = AppResources.GefahreneKilometer };
            wegkilometerLabel.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            wegkilometerLabel.VerticalTextAlignment = TextAlignment.Center;

            var entryContentView = new ContentView { BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
            // Accepts only non-negative whole numbers of up to five digits, 0 to 99999; a null
            // kilometre value shows as empty text.
            _entryKilometer = new NumericEntry { AllowNegative = false, AllowFraction = false, MaxLength = 5, Placeholder = "km", Style = (Style)Application.Current.Resources["entryStyle"], Text = _gefahreneKilometer.ToString() };
            entryContentView.Content = _entryKilometer;

            // "Verfügbare Zeichen:"-Label
            _labelVerfuegbar = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, FentetorStyle.AbstandLabelZuButton, 0)
            };

            // "Bemerkung:"- Label + Editor
            var bemerkungText = new Label { Text = AppResources.ZeitbuchungBemerkung };
            bemerkungText.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            bemerkungText.VerticalOptions = LayoutOptions.Center;

            _editorBemerkungView = GuiFunctions.CreateEditorView("Bemerkung", Keyboard.Text, true);
            (_editorBemerkungView.Content as Editor).TextChanged += BemerkungTextChanged;

            var muellimage = new Image { Source = "button_muelleimer", Aspect = Aspect.AspectFit, Scale = 0.8 };
            var muelltgr = new TapGestureRecognizer();
            muelltgr.Tapped += Muelltgr_Tapped;
            muellimage.GestureRecognizers.Add(muelltgr);

            // Layout
            Grid layout = new Grid { Style = (Style)Application.Current.Resources["pageLayoutStyle"] };

            // Four columns: two on the left for labels and editors, and two auto-sized columns on
            // the right for the character counter and the delete icon.
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // Rows are added only for the sections that are shown, and each control goes into the
            // row just added via Count - 1; with all sections shown, the rows are 0 to 5 plus a
            // star row 6.
            if (_zeigeAusserHausOption)
            {
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                Grid.SetColumnSpan(aussHausLabel, 4);

                layout.Children.Add(aussHausLabel, 0, layout.RowDefinitions.Count - 1);

                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                layout.Children.Add(_ausserHausSsc, 0, layout.RowDefinitions.Count - 1);

                Grid.SetColumnSpan(_ausserHausSsc, 4);
            }

            if (_zeigeKilometer)
            {
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                layout.Children.Add(wegkilometerLabel, 0, layout.RowDefinitions.Count - 1);

                Grid.SetColumnSpan(wegkilometerLabel, 2);

                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                layout.Children.Add(entryContentView, 0, layout.RowDefinitions.Count - 1);

                Grid.SetColumnSpan(entryContentView, 4);
            }

            if (_zeigeBemerkung)
            {
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                layout.Children.Add(bemerkungText, 0, layout.RowDefinitions.Count - 1);

                Grid.SetColumnSpan(bemerkungText, 4);

                // The character counter and the delete icon share the remark label's row, in
                // columns 2 and 3.
                layout.Children.Add(_labelVerfuegbar, 2, layout.RowDefinitions.Count - 1);
                layout.Children.Add(muellimage, 3, layout.RowDefinitions.Count - 1);

                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                layout.Children.Add(_editorBemerkungView, 0, layout.RowDefinitions.Count - 1);

                Grid.SetColumnSpan(_editorBemerkungView, 4);

                // The final star-sized row takes the remaining height for the scrollable snippet
                // area.
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var sv = new ScrollView();

                var stack = new StackLayout { Orientation = StackOrientation.Vertical };

                // When the database holds no snippets, the scroll view stays empty, with neither a
                // search bar nor a list.
                if (_database.GetAlleTextbausteine().ToList().Any())
                {
                    _bausteineSl = new StackLayout { Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0,
                                                               FentetorStyle.AbstandGlobalRechts, 0) };


                    BindableLayout.SetItemsSource(_bausteineSl, _alleTextbausteine);

                    BindableLayout.SetItemTemplate(_bausteineSl, new DataTemplate(() =>
                    {
                        var bl = new Label();
                        bl.LineBreakMode = LineBreakMode.WordWrap;
                        bl.TextColor = FentetorStyle.FarbeTextbausteineLabel;
                        bl.SetBinding(Label.TextProperty, "Text");


                        var fr = new Frame { CornerRadius = 0, HasShadow = false, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = FentetorStyle.FarbeTextbausteineHintergrund, Content = bl };

                        // The command parameter is bound to the item itself, so the tapped snippet
                        // is passed to TextbausteinTapped.
                        var tgr = new TapGestureRecognizer { Command = new Command<Textbaustein>(TextbausteinTapped) };
                        tgr.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                        fr.GestureRecognizers.Add(tgr);

                        return fr;
                    }));

                    stack.Children.Add(_searchBar);
                    stack.Children.Add(_bausteineSl);
                }

                sv.Content = stack;
                Grid.SetColumn(sv, 0);
                Grid.SetRow(sv, layout.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(sv, 4);

                layout.Children.Add(sv);
            }

            Content = layout;

            // Only this toolbar item saves; leaving the page any other way discards the entries.
            ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonUebernehmen, null, OnUebernehmenClicked, ToolbarItemOrder.Default, 0));
        }
        #endregion Aufbau der Seite
        //-----------------------------------------------------------------------------
        #region Bemerkungsfeld
        void Muelltgr_Tapped(object sender, EventArgs e)
        {
            (_editorBemerkungView.Content as Editor).Text = "";
        }

        void TextbausteinTapped(Textbaustein baustein)
        {
            Editor editor = (_editorBemerkungView.Content as Editor);

            // Appends the snippet and a trailing space to the existing remark; the resulting
            // TextChanged event then enforces the length limit.
            editor.Text = editor.Text + baustein.Text + " ";

        }

        void BemerkungTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = (sender as Editor).Text;

            // Too-long text is cut to the limit, and setting Text raises this handler again, which
            // takes the else branch and updates the counter; with a limit of 200, pasting to 205
            // characters cuts the text to 200 and then shows 0 remaining.
            if (text.Length > ZeitbuchungViewModel.BemerkungMaxLaenge)
            {
                (sender as Editor).Text = text.Substring(0, ZeitbuchungViewModel.BemerkungMaxLaenge);
            }
            else
            {
                _labelVerfuegbar.Text = string.Format(AppResources.ZeichenVerfuegbar, ZeitbuchungViewModel.BemerkungMaxLaenge - (sender as Editor).Text.Length);
            }
        }
        #endregion Bemerkungsfeld
        //-----------------------------------------------------------------------------

        void OnUebernehmenClicked()
        {
            // The editor exists even when the remark section is hidden, so its text is read here
            // either way.
            var bemerkungText = (_editorBemerkungView.Content as Editor).Text;

            _team.Bemerkung = bemerkungText;

            // Hidden controls still hold their initial values, so sections that were not shown
            // write back unchanged values.
            _team.AusserHaus = _ausserHausSsc.Checked;

            // Empty or non-numeric text clears the kilometres to null instead of keeping the old
            // value.
            if (int.TryParse(_entryKilometer.Text, out int result))
            {
                _team.GefahreneKilometer = result;
            }
            else
            {
                _team.GefahreneKilometer = null;
            }

            // Only the remark is copied onto the time bookings and stored; out-of-house and
            // kilometres stay on the team view model.
            if (_offeneTeambuchung != null && _offeneTeambuchung.Zeitbuchungen.Any())
            {
                _offeneTeambuchung.Zeitbuchungen.ForEach(zb => zb.Bemerkung = bemerkungText);

                _database.StoreZeitbuchungen(_offeneTeambuchung.Zeitbuchungen);
            }

            // Closing is not awaited, so this handler returns before the page has closed.
            _app.SchliesseAktuellePageAsync(false);
        }
    }
}
