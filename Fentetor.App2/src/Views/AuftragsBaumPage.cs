/*
 * Shows one level of a tree of entries as a list page, from which the user can open folders,
 * search all entries, scan a code and choose an entry that is not a folder. The constructor loads
 * the children of the given parent id into _treenodelist, which backs the list in its normal
 * template. Typing restarts a 500 ms timer whose Elapsed handler calls SearchAsync, which swaps in
 * the search template with entries filtered from the view model's full set, or restores the normal
 * list. Opening a folder, going back to a parent level and a folder scan hit each push a new page
 * of this class that shares the one view model. The pages therefore pile up on the navigation
 * stack, and PopAuftragsBaumPagesAsync clears them all once an entry is chosen, unless a workflow
 * callback takes over.
 */
using Fentetor.App2.Functions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Fentetor.App2.Views {
    using System.Timers;

    using Fentetor.Apps.Common;
    using Fentetor.Apps.Common.Controls;
    using Fentetor.Apps.Common.Helper;
    using Fentetor.Apps.Common.Interfaces.App;
    using Fentetor.Apps.Common.Logging;
    using Fentetor.Apps.Common.Resources;
    using Fentetor.Apps.Common.ViewModels;
    using Fentetor.Apps.Common.Views;
    using Fentetor.App2.ViewModels;
    using Fentetor.Utils.Extensions;

    using Application = Xamarin.Forms.Application;
    using Color = Xamarin.Forms.Color;
    using Label = Xamarin.Forms.Label;
    using ListView = Xamarin.Forms.ListView;
    using TextAlignment = Xamarin.Forms.TextAlignment;

    public class AuftragsBaumPage : FentetorContentPage {
        private readonly AuftragsBaumViewModel _auftragsBaumViewModel;
        private List<AuftragsbaumItem> _treenodelist;
        /// <summary>
        /// Id of the parent whose children this page lists; 0 marks the top level, which
        /// OnBackAsync handles by leaving the tree.
        /// </summary>
        private readonly int _vaterId;
        private readonly IAlertHandler _app;
        private readonly Logger _logger;
        /// <summary>
        /// Decides whether the scan toolbar button is shown, and is passed on unchanged to every
        /// child page this page pushes.
        /// </summary>
        private readonly bool _scanActive;
        private readonly ListView _listview;
        private readonly SearchBar _searchBar = new SearchBar();
        /// <summary>
        /// True while the list shows search results; Elapsed uses it to restore the normal list
        /// only once after the search text is cleared.
        /// </summary>
        private bool _searched;
        /// <summary>
        /// Debounce timer: every keystroke restarts the 500 ms interval, so a search runs only
        /// after typing pauses. Elapsed fires on a thread-pool thread, not the UI thread.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer(500);

        public AuftragsBaumPage(
                int vaterId,
                AuftragsBaumViewModel auftragsbaumViewModel,
                IAlertHandler app,
                Logger logger,
                bool scanActive) {
            _auftragsBaumViewModel = auftragsbaumViewModel;
            _app = app;
            _logger = logger;
            _scanActive = scanActive;
            Style = (Style)Application.Current.Resources["pageStyle"];
            _vaterId = vaterId;
            // Runs before the ListView is created, so _treenodelist is already filled when it is
            // assigned as ItemsSource below.
            HoleAuftragsliste(vaterId);

            _searchBar.Placeholder = AppResourcesCommon.Suche;
            _searchBar.TextChanged += SearchBarTextChanged;

            if (Device.RuntimePlatform == "Android") {
                _searchBar.HeightRequest = 45;
            }

            StackLayout layout;
            if (scanActive) {
                var scan = new ToolbarItem {
                                               IconImageSource = "button_qrcode_weiss",
                                               Order = ToolbarItemOrder.Primary
                                           };
                scan.Clicked += OnScanClicked;
                ToolbarItems.Add(scan);
            }

            var auftragslist = new ListView {
                                                ItemsSource = _treenodelist,
                                                ItemTemplate = GetNormalTemplate(),
                                                Style = (Style)Application.Current.Resources["listStyle"],
                                                HasUnevenRows = true,
                                                RowHeight = -1,
                                            };

            _listview = auftragslist;

            auftragslist.ItemTapped += OnItemTapped;

            var gridLayout = new StackLayout();
            gridLayout.Children.Add(_searchBar);
            gridLayout.Children.Add(auftragslist);

            layout = gridLayout;

            _timer.Elapsed += Elapsed;
            // Start followed by Enabled = false attaches the timer but leaves it idle; it first
            // runs when SearchBarTextChanged enables it.
            _timer.Start();
            _timer.Enabled = false;


            Padding = new Thickness(0, 0, 0, 0);
            Title = AppResourcesCommon.AuftragAuswaehlenTitel;
            Content = layout;
        }

        /// <summary>
        /// Disabling first is needed because the timer repeats by default; without it the search
        /// would run again every 500 ms.
        /// </summary>
        private async void Elapsed(object sender, ElapsedEventArgs e) {
            _timer.Enabled = false;
            // Searches start at two characters. For example, "a" does not filter, but "ab" does.
            // Shorter or cleared text restores the normal list, but only if a search was shown
            // before.
            if (!string.IsNullOrEmpty(_searchBar.Text) && _searchBar.Text.Length > 1) {
                await SearchAsync(_searchBar.Text);
            } else {
                if (_searched) {
                    await SearchAsync("");
                    _searched = false;
                }
            }
        }

        /// <summary>
        /// Row template for browsing: SetGrid builds the shared layout, and a label bound to
        /// Bezeichnung is inserted above the detail label.
        /// </summary>
        private DataTemplate GetNormalTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                SetGrid(grid);

                // The exact-type match finds the text column. SetGrid adds it before the optional
                // info StackLayout, so First returns the text column as long as that order stays.
                var gridContenXaml = grid.Children.First(c => c.GetType() == typeof(StackLayout));

                var bezeichnungLabel = new Label {
                    TextColor = FentetorStyle.FarbeListeNormal,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Style = (Style)Application.Current.Resources["labelDatenOhneRandStyle"]
                };

                bezeichnungLabel.SetBinding(Label.TextProperty, "Bezeichnung");
                ((StackLayout)gridContenXaml).Children.Insert(0, bezeichnungLabel);

                return new ViewCell {
                                        View = grid
                                    };
            });
        }

        /// <summary>
        /// Row template for search hits: instead of the plain name, it shows a
        /// BindableAuftragsStackLayout bound to Auftragspfadteile, because hits can come from any
        /// level of the tree.
        /// </summary>
        private DataTemplate GetSearchTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid();

                SetGrid(grid);

                var gridContenXaml = grid.Children.First(c => c.GetType() == typeof(StackLayout));

                var label2=new BindableAuftragsStackLayout();
                label2.SetBinding(BindableAuftragsStackLayout.PfadteileProperty, "Auftragspfadteile");
                label2.VerticalOptions = LayoutOptions.CenterAndExpand;
                ((StackLayout)gridContenXaml).Children.Insert(0, label2);

                return
                        new ViewCell {
                                         View = grid
                                     };
            });
        }

        /// <summary>
        /// Builds the layout both templates share. Column 0 holds the icon, column 1 the text stack
        /// and column 2 the optional info button. IstAuftrag drives the text column's span through
        /// Bool2ColumnSpanConverter, and the detail label's visibility comes from Detail through
        /// Textlength2VisibleConverter.
        /// </summary>
        private void SetGrid(Grid grid) {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.ColumnSpacing = 0;
            grid.RowSpacing = 0;
            grid.Margin = new Thickness(0, 10);
            grid.HorizontalOptions = LayoutOptions.Fill;

            var image = new Image {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.Fill,
                Margin = new Thickness(15, 0, 0, 0),
                HeightRequest = 35,
                WidthRequest = 35
            };
            image.SetBinding(Image.SourceProperty, "Source");
            grid.Children.Add(image);
            Grid.SetColumn(image, 0);
            Grid.SetRow(image, 0);

            var detailLabel = new Label {
                                            TextColor = FentetorStyle.FarbeListeDetail,
                                            FontSize = 12,
                                            Margin = new Thickness(0),
                                            VerticalTextAlignment = TextAlignment.Start,
                                        };

            detailLabel.SetBinding(Label.TextProperty, "Detail");
            detailLabel.SetBinding(IsVisibleProperty, "Detail", BindingMode.Default, converter: new Textlength2VisibleConverter());

            var gridContenXaml = new StackLayout {
                                                     Orientation = StackOrientation.Vertical,
                                                     Spacing = 0,
                                                     VerticalOptions = LayoutOptions.CenterAndExpand,
                                                     HorizontalOptions = LayoutOptions.StartAndExpand,
                                                     Margin = new Thickness(10, 0, 0, 0),
                                                 };
            
            gridContenXaml.Children.Add(detailLabel);

            gridContenXaml.SetBinding(Grid.ColumnSpanProperty, "IstAuftrag", converter: new Functions.Bool2ColumnSpanConverter());

            grid.Children.Add(gridContenXaml);
            Grid.SetColumn(gridContenXaml, 1);
            Grid.SetRow(gridContenXaml, 0);


            // Without Auftragsinfo clearance, the grid gets no info button and column 2 stays
            // empty.
            if (!_auftragsBaumViewModel.HatAuftragsinfoFreischaltung) {
                return;
            }

            var image2 = new Image {
                                       Source = "button_info.png"
                                   };
            image2.Scale = 0.8d;
            image2.HorizontalOptions = LayoutOptions.EndAndExpand;
            // Both the icon and its container are bound to IstAuftrag, so the info button appears
            // only on rows whose item is an Auftrag.
            image2.SetBinding(IsVisibleProperty, "IstAuftrag");

            var stac = new StackLayout() {
                                             Orientation = StackOrientation.Horizontal,
                                             HorizontalOptions = LayoutOptions.End,
                                             Spacing = 0,
                                             Margin = 0,
                                         };

            stac
                    .SetBinding(
                            IsVisibleProperty,
                            "IstAuftrag");
            Grid.SetColumn(stac, 2);
            Grid.SetRow(stac, 0);

            var tgr = new TapGestureRecognizer();
            // The tap is caught on the whole StackLayout, including the 10-wide transparent
            // BoxView, so the touch area is wider than the icon.
            tgr.Tapped += Tgr_Tapped;;
            stac.GestureRecognizers.Add(tgr);

            var circle = new BoxView() {
                                           BackgroundColor = Color.Transparent,
                                           WidthRequest = 10,
                                       };
            stac.Children.Add(circle);
            stac.Children.Add(image2);

            grid.Children.Add(stac);
        }

        private async void Tgr_Tapped(object sender, EventArgs e) {
            // The sender is the info StackLayout, whose BindingContext is the row's
            // AuftragsbaumItem taken over from the ViewCell.
            var bc = (AuftragsbaumItem)((StackLayout)sender).BindingContext;
            if (!bc.IstAuftrag) {
                return;
            }
            await _auftragsBaumViewModel.OeffneAuftragsinfoAsync(bc);
        }

        private void SearchBarTextChanged(object sender, TextChangedEventArgs e) {
            // Disabling and re-enabling the timer resets its interval, so the 500 ms count starts
            // again from the latest keystroke.
            _timer.Enabled = false;
            _timer.Enabled = true;
        }

        /// <summary>
        /// The filtering runs on a worker thread. ItemTemplate and ItemsSource are changed only
        /// on the main thread, because they are UI properties; the worker waits for that, so a
        /// caller reading ItemsSource after the await sees the new list.
        /// </summary>
        private async Task SearchAsync(string searchText) {
            await Task.Run(setSearchTemplateInsteadOfNormalTemplateCallback)
                    .ConfigureAwait(true);
            return;

            // The filtering checks Bezeichnung and Detail in lower case against the view model's
            // Alle, so it searches every entry, not just this level. Blank text restores this
            // level's own list.
            void setSearchTemplateInsteadOfNormalTemplateCallback() {
                if (string.IsNullOrWhiteSpace(searchText)) {
                    Device.InvokeOnMainThreadAsync(
                            () => {
                                _listview.ItemTemplate = GetNormalTemplate();
                                _listview.ItemsSource = _treenodelist;
                            }).Wait();
                } else {
                    var filteredTreenodes =
                            _auftragsBaumViewModel.Alle
                                                  .Where(
                                                          i => i.Bezeichnung.ToLower().Contains(searchText.ToLower())
                                                               || i.Detail.ToLower().Contains(searchText.ToLower()))
                                                  .ToList();

                    Device.InvokeOnMainThreadAsync(
                            () => {
                                _listview.ItemTemplate = GetSearchTemplate();
                                _listview.ItemsSource = filteredTreenodes;
                            }).Wait();

                    // The flag is set only after a real filter. Elapsed clears it after restoring
                    // the list with an empty search.
                    _searched = true;
                }
            }
        }

        public void HoleAuftragsliste(int vaterId) {
            // Ordering puts entries with IstHandauftrag first, then folders, then the rest, each
            // group by Bezeichnung, because false sorts before true. For example, a folder "B", a
            // manual entry "Z" and a plain entry "A" come out as Z, B, A.
            _treenodelist =
                    _auftragsBaumViewModel
                            .GetAuftragsbaumRoot()
                            .Search(atn => atn.Item.VaterId == vaterId)
                            .Select(a => a.Item)
                            .OrderBy(atn => !atn.IstHandauftrag)
                            .ThenBy(atn => !atn.IstOrdner)
                            .ThenBy(ai => ai.Bezeichnung)
                            .ToList();
        }

        public async void OnItemTapped(object sender, ItemTappedEventArgs e) {
            try {
                var atn = ((AuftragsbaumItem)e.Item);
                ((ListView)sender).SelectedItem = null;

                if (atn.IstOrdner) {
                    // A folder opens a new page for its children. A null AuftragsId becomes 0,
                    // which later pages treat as the top level.
                    await Navigation.PushAsync(
                            new AuftragsBaumPage(atn.AuftragsId ?? 0, _auftragsBaumViewModel, _app, _logger, _scanActive));
                    return;
                }

                _auftragsBaumViewModel.GewaehlterAuftrag = atn;
                // CallbackAuswahl is told of every choice. CallbackWorkflow, if set, then replaces
                // the default of leaving the tree.
                _auftragsBaumViewModel.CallbackAuswahl?.Invoke(atn);

                if (_auftragsBaumViewModel.CallbackWorkflow == null) {
                    await PopAuftragsBaumPagesAsync();
                } else {
                    _auftragsBaumViewModel.CallbackWorkflow();
                }
            } catch (Exception ex) {
                _logger.Error(GetType(), $"Exception in OnItemTapped: {ex}: {ex.StackTrace}");
                await _app.ShowAlert(AppResourcesCommon.PopupFehler, String.Format(AppResourcesCommon.AuftragsbaumAuswahlFehler, ex.GetType().Name, ex.Message));
            }
        }

        private async Task PopAuftragsBaumPagesAsync() {
            // Takes a copy of the stack, because RemovePage changes NavigationStack during the
            // loop.
            var pages = Navigation.NavigationStack.ToList();
            _logger.Debug(GetType(), "PopAuftragsBaumPagesAsync() pages.Count=" + pages.Count.ToString());

            foreach (var page in pages) {
                if (!(page is AuftragsBaumPage)) {
                    continue;
                }

                // Tree pages other than this one are removed quietly. This page leaves through
                // PopAsync, so the user returns to the first page below the tree.
                if (page != this) {
                    Navigation.RemovePage(page);
                } else {
                    await Navigation.PopAsync();
                }
            }
        }

        public override bool OnNavigationBackButtonPressed() {
            // The back navigation is asynchronous, so it is scheduled on the main thread and the
            // method returns true at once.
            Device.BeginInvokeOnMainThread(
                    async () => await OnBackAsync());

            return true;
        }

        protected async Task OnBackAsync()
        {
            // At the top level, back leaves the tree completely instead of moving up a level.
            if (_vaterId == 0) // auf oberste Ebene gelangt
            {
                _logger.Debug(GetType(), "OnBackAsync() oberste Ebene");
                await PopAuftragsBaumPagesAsync();

                return;
            }

            _logger.Debug(GetType(), "OnBackAsync() Vater des aktuellen Ordners anzeigen");

            // When no parent is found, back also leaves the whole tree, so the user is not stuck.
            var ergebnis = _auftragsBaumViewModel.GetVaterId(_vaterId);
            if (ergebnis == null) {
                _logger.Warn(GetType(), "OnBackAsync() Vater des aktuellen Ordners nicht gefunden!");
                await PopAuftragsBaumPagesAsync();

                return;
            }

            // Moving up pushes a new page for the parent rather than popping. For example, in
            // folder 7 with parent 3, a page for 3 goes on top, and PopAuftragsBaumPagesAsync
            // later removes both.
            await Navigation
                    .PushAsync(new AuftragsBaumPage(ergebnis.Value, _auftragsBaumViewModel, _app, _logger, _scanActive));
        }

        protected async void OnScanClicked(object sender, EventArgs args)
        {
            // CheckAndStartCamera is given ScanCodeAsync, which runs the scan itself.
            await CameraHelper.CheckAndStartCamera(_app, _logger, ScanCodeAsync);
        }

        protected async Task ScanCodeAsync()
        {
            var searchText = await _auftragsBaumViewModel.ScanCodeAsync();
            // Unlike Elapsed, the two-character limit does not apply here: any non-blank scan
            // result filters, and a blank one restores this level's list.
            await SearchAsync(searchText).ConfigureAwait(true);
            // Setting Text raises TextChanged, which restarts the timer, so Elapsed may run the
            // same search again 500 ms later.
            _searchBar.Text = searchText;

            // This reads the list SearchAsync has just set, which holds the hits for the scanned
            // text.
            var list = ((IEnumerable<AuftragsbaumItem>)_listview.ItemsSource).ToListReadOnly();
            if (list.Count == 0) {
                await _app.ShowAlert(AppResourcesCommon.PopupHinweis, $"{AppResourcesCommon.ScanKeinAuftragGefunden} '{searchText}'");
            } else if (list.Count == 1) {
                var auftragsbaumItem = list.First();
                if (auftragsbaumItem.IstOrdner) {
                    await Navigation.PushAsync(
                            new AuftragsBaumPage(auftragsbaumItem.AuftragsId ?? 0, _auftragsBaumViewModel, _app,
                                    _logger, _scanActive));

                } else {
                    _auftragsBaumViewModel.GewaehlterAuftrag = auftragsbaumItem;

                    await PopAuftragsBaumPagesAsync();
                }
            }
        }
    }
}
