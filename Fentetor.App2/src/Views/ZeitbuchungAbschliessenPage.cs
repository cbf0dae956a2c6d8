/*
 * A Xamarin.Forms page where the user completes an open time booking. The constructor loads the
 * booked service from the database, then decides whether to show the away-from-base option, the
 * driven-kilometres field and the remark section. InitGui then builds a grid of read-only booking
 * details followed by those optional inputs. Tapping a text module appends it to the remark, and a
 * 500 ms timer debounces the search bar that filters those modules. The save toolbar item copies
 * the switch state into the view model and completes the booking; back navigation cancels through
 * the view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Timers;
using Xamarin.Forms;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Views;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.Controls;
using Fentetor.App2.Resources;
using Fentetor.App2.Functions;
using Fentetor.App2.Controls;
using Fentetor.App2.ViewModels;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Implementation;

namespace Fentetor.App2.Views
{
    public class ZeitbuchungAbschliessenPage : FentetorContentPage
    {
        /// <summary>
        /// Shared with the page as BindingContext; the kilometre entry binds to it, and the
        /// away-from-base switch is copied into it only on save.
        /// </summary>
        private readonly ZeitbuchungViewModel _zeitbuchungViewModel;
        private readonly IDatabaseService _database;
        private readonly SearchBar _searchBar = new SearchBar();
        private SegmentedSwitchControl _ausserHausSsc;
        private Label _labelVerfuegbar;
        private ContentView _editorBemerkungView;
        /// <summary>
        /// Debounce interval for the text module search: a search runs 500 ms after the last
        /// keystroke.
        /// </summary>
        private readonly Timer _timer = new Timer(500);
        private readonly bool _zeigeAusserHausOption;
        private readonly bool _zeigeKilometer;
        private readonly bool _zeigeBemerkung;
        /// <summary>
        /// Stays empty unless the remark section is shown; it is the unfiltered source that every
        /// search filters.
        /// </summary>
        private readonly List<ITextbaustein> _alleTextbausteine = new List<ITextbaustein>();
        /// <summary>
        /// True while the module list shows a filtered subset, so that shortening the query below
        /// two characters restores the full list once instead of on every tick.
        /// </summary>
        private bool _searched;
        /// <summary>
        /// Stays null when the database has no text modules; the search bar is then never added to
        /// the layout.
        /// </summary>
        private StackLayout _bausteineSl;
        

        public ZeitbuchungAbschliessenPage(ZeitbuchungViewModel zeitbuchungViewModel, bool zeigeBemerkung, IDatabaseService database)
        {
            _zeitbuchungViewModel = zeitbuchungViewModel;
            _database = database;

            // The view model and open booking are accessed null-conditionally here, but the
            // returned service is then used without a null check.
            var leistung = _database.GetLeistung(_zeitbuchungViewModel?.OffeneBuchung?.LeistungsId);
            
            // The away-from-base switch appears only for the two employee-input settings of the
            // meal allowance; any other setting hides it.
            _zeigeAusserHausOption = leistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus ||
                                      leistung.Verpflegungsmehraufwand ==
                                      EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette;
            _zeigeKilometer = leistung.IstFahrzeitRelevant;
            _zeigeBemerkung = zeigeBemerkung;

            // Text modules are loaded only when the remark editor will be shown, because they
            // serve only to fill the remark.
            if (_zeigeBemerkung)
                _alleTextbausteine = _database.GetAlleTextbausteine().ToList();

            // Start followed by Enabled = false leaves the timer wired but idle, so it only counts
            // once SearchBarTextChanged re-enables it.
            _timer.Elapsed += Elapsed;
            _timer.Start();
            _timer.Enabled = false;

            // On UWP the page layout is built later on the main thread; on other platforms it is
            // built synchronously inside the constructor.
            if (Device.RuntimePlatform == Device.UWP)
            {
                Device.BeginInvokeOnMainThread(InitGui);
            }
            else
            {
                InitGui();
            }
        }

        private async void Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer auto-resets by default, so it is disabled first to make each burst of
            // typing produce one search instead of a search every 500 ms.
            _timer.Enabled = false;
            // A query needs at least two characters: "ab" filters, while "a" or an empty bar only
            // resets the list if a filtered list is showing.
            if (!string.IsNullOrEmpty(_searchBar.Text) && _searchBar.Text.Length > 1)
            {
                await SearchAsync(_searchBar.Text);
            }
            else if (_searched)
            {
                await SearchAsync(string.Empty);
                _searched = false;
            }
        }

        private void SearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            // Disabling and re-enabling restarts the 500 ms countdown, so typing "abc" quickly
            // triggers one search, for "abc", rather than three.
            _timer.Enabled = false;
            _timer.Enabled = true;
        }

        private async Task SearchAsync(string searchText)
        {
            // Filtering runs on a worker thread, and only the ItemsSource assignment is marshalled
            // back to the main thread.
            await Task.Run(() =>
            {
                // A blank query restores the full list but leaves _searched unchanged; Elapsed
                // clears it after this call.
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    Device.BeginInvokeOnMainThread(() => { BindableLayout.SetItemsSource(_bausteineSl, _alleTextbausteine); });
                    return;
                }

                // Matching is a case-insensitive substring test on lower-cased text, so the query
                // "KUNDE" matches a module whose text contains "kunde".
                var list = _alleTextbausteine.Where(
                        tb => tb.Text.ToLower().Contains(searchText.ToLower()))
                    .ToList();

                Device.BeginInvokeOnMainThread(() => { BindableLayout.SetItemsSource(_bausteineSl, list); });

                _searched = true;
            });
        }

        private void InitGui()
        {
            Title = AppResources.ZeitbuchungAbschliessen;
            Style = (Style)Application.Current.Resources["pageStyle"];

            BindingContext = _zeitbuchungViewModel;

            _searchBar.Placeholder = AppResourcesCommon.Suche;
            _searchBar.TextChanged += SearchBarTextChanged;
            _searchBar.BackgroundColor = FentetorStyle.FarbeHintergrundPage;

            if (Device.RuntimePlatform == Device.Android)
            {
                _searchBar.HeightRequest = 45;
            }

            // All labels are created up front, and the grid code below decides which of them are
            // added.
            Label labelOrdnerLbl = CreateDataLabel(AppResources.ZeitbuchungOrdner);
            Label labelOrdner = CreateDataLabel(AuftragLeistungFunctions.GetOrdnerpfad(_zeitbuchungViewModel?.OffeneBuchung?.AuftragsId, _zeitbuchungViewModel?.OffeneBuchung?.HandauftragsId, _database));

            Label labelAuftragLbl = CreateDataLabel(AppResourcesCommon.LabelAuftrag);
            Label labelAuftrag = CreateDataLabel(AuftragLeistungFunctions.GetAuftragsbezeichnung(_zeitbuchungViewModel?.OffeneBuchung));
            
            Label labelLeistungLbl = CreateDataLabel(AppResources.ZeitbuchungLeistung);
            Label labelLeistung = CreateDataLabel(AuftragLeistungFunctions.GetLeistungsbezeichnung(_zeitbuchungViewModel?.OffeneBuchung?.LeistungsId, _database));

            Label labelVonLbl = CreateDataLabel(AppResources.ZeitbuchungVon);
            Label labelVon = CreateDataLabel(CommonFunctions.GetTimeIfTodayOrDateTime(_zeitbuchungViewModel?.OffeneBuchung?.Von));

            Label labelBisLbl = CreateDataLabel(AppResources.ZeitbuchungBis);
            // The end time is the booking timestamp in local time, always shown as HH:mm, while
            // the start time is formatted by GetTimeIfTodayOrDateTime.
            Label labelBis = CreateDataLabel(_zeitbuchungViewModel?.ZeitstempelBuchung.LocalDateTime.ToString("HH:mm", null));

            Label ausserHausLbl = new Label
            {
                Text = AppResources.AusserHausLabel
            };
            ausserHausLbl.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            ausserHausLbl.VerticalOptions = LayoutOptions.Center;

            _ausserHausSsc = new SegmentedSwitchControl
            {
                Style = (Style)Application.Current.Resources["AusserHausSegmentedStyle"],
                Checked = _zeitbuchungViewModel.AusserHaus
            };

            Label gefahreneKilometerLbl = new Label
            {
                Text = AppResources.GefahreneKilometer
            };
            gefahreneKilometerLbl.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            gefahreneKilometerLbl.VerticalTextAlignment = TextAlignment.Center;

            // The entry accepts only non-negative whole numbers of up to five characters, and the
            // converter translates between its text and the bound GefahreneKilometer value.
            ContentView gefahreneKilometerView = new ContentView {BackgroundColor = FentetorStyle.FarbeHintergrundLabel};
            NumericEntry gefahreneKilometerEntry = new NumericEntry
            {
                AllowNegative = false, 
                AllowFraction = false,
                MaxLength = 5,
                Placeholder = "km",
                Style = (Style)Application.Current.Resources["entryStyle"]
            };
            gefahreneKilometerEntry.SetBinding(Entry.TextProperty, "GefahreneKilometer", converter: new FentetorApp2ValueConverter());
            gefahreneKilometerView.Content = gefahreneKilometerEntry;

            _labelVerfuegbar = new Label {VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.End, Margin = new Thickness(0, 0, FentetorStyle.AbstandLabelZuButton, 0)};
            Label bemerkungLbl = new Label
            {
                Text = AppResources.ZeitbuchungBemerkung
            };
            bemerkungLbl.Style = (Style)Application.Current.Resources["labelTitelStyle"];
            bemerkungLbl.VerticalOptions = LayoutOptions.Center;

            _editorBemerkungView = GuiFunctions.CreateEditorView("Bemerkung", keyboard: Keyboard.Text);
            ((Editor) _editorBemerkungView.Content).TextChanged += BemerkungEditierenPage_TextChanged;

            var muelleimerImg = new Image
            {
                Source = "button_muelleimer",
                Aspect = Aspect.AspectFit,
                Scale = 0.8
            };
            var muelltgr = new TapGestureRecognizer();
            muelltgr.Tapped += Muelltgr_Tapped;
            muelleimerImg.GestureRecognizers.Add(muelltgr);

            // Four columns: captions in the auto-width column 0, and values in the star-width
            // column 1 spanning into column 2; columns 2 and 3 also hold the character counter and
            // the trash icon in the remark heading row.
            Grid layoutGrid = new Grid {Style = (Style)Application.Current.Resources["pageLayoutStyle"]};
            layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // The folder row appears only for orders with a parent id that is neither null nor
            // zero, so top-level orders start with the order row.
            if (_zeitbuchungViewModel.ZeitbuchungAuftrag.VaterId != null && _zeitbuchungViewModel.ZeitbuchungAuftrag.VaterId != 0)
                AddRowDefinition(labelOrdnerLbl, labelOrdner, layoutGrid);

            AddRowDefinition(labelAuftragLbl, labelAuftrag, layoutGrid);
            AddRowDefinition(labelLeistungLbl, labelLeistung, layoutGrid);
            AddRowDefinition(labelVonLbl, labelVon, layoutGrid);
            AddRowDefinition(labelBisLbl, labelBis, layoutGrid);
            
            
            // Each optional section appends its own rows and addresses the newest one as
            // RowDefinitions.Count - 1, so rows stay in the order the sections are added.
            if (_zeigeAusserHausOption)
            {
                layoutGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
                layoutGrid.Children.Add(ausserHausLbl, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(ausserHausLbl, 4);

                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                layoutGrid.Children.Add(_ausserHausSsc, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(_ausserHausSsc, 4);
            }

            if (_zeigeKilometer)
            {
                layoutGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
                layoutGrid.Children.Add(gefahreneKilometerLbl, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(gefahreneKilometerLbl, 4);

                layoutGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
                layoutGrid.Children.Add(gefahreneKilometerView, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(gefahreneKilometerView, 4);
            }

            if (_zeigeBemerkung)
            {
                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                layoutGrid.Children.Add(bemerkungLbl, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(bemerkungLbl, 4);

                // The counter and trash icon share the remark title row, overlaying its right-hand
                // columns.
                layoutGrid.Children.Add(_labelVerfuegbar, 2, layoutGrid.RowDefinitions.Count - 1);
                layoutGrid.Children.Add(muelleimerImg, 3, layoutGrid.RowDefinitions.Count - 1);

                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                layoutGrid.Children.Add(_editorBemerkungView, 0, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(_editorBemerkungView, 4);

                // This star-height row takes the remaining height and holds the text module list
                // below the editor.
                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var textSvBausteine = new ScrollView();
                var layoutSlBausteine = new StackLayout {Orientation = StackOrientation.Vertical};

                // Without any text modules the scroll view stays empty, and neither the search bar
                // nor the list is added.
                if (_database.GetAlleTextbausteine().ToList().Any())
                {
                    _bausteineSl = new StackLayout {Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0)};
                    // The list starts with all modules; SearchAsync later replaces the ItemsSource
                    // with filtered lists.
                    BindableLayout.SetItemsSource(_bausteineSl, _alleTextbausteine);
                    BindableLayout.SetItemTemplate(_bausteineSl, new DataTemplate(() =>
                    {
                        Label labelInhalt = new Label
                        {
                            LineBreakMode = LineBreakMode.WordWrap
                        };
                        labelInhalt.TextColor = FentetorStyle.FarbeTextbausteineLabel;
                        labelInhalt.SetBinding(Label.TextProperty, "Text");
                        var view = new Frame
                        {
                            CornerRadius = 0,
                            HasShadow = false,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            BackgroundColor = FentetorStyle.FarbeTextbausteineHintergrund,
                            Content = labelInhalt
                        };
                        // The "." binding passes the tapped item itself as the command parameter,
                        // typed as Textbaustein for TextbausteinTapped.
                        var tgr = new TapGestureRecognizer {Command = new Command<Textbaustein>(TextbausteinTapped)};
                        tgr.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                        view.GestureRecognizers.Add(tgr);
                        return view;
                    }));

                    layoutSlBausteine.Children.Add(_searchBar);
                    layoutSlBausteine.Children.Add(_bausteineSl);
                }

                textSvBausteine.Content = layoutSlBausteine;
                Grid.SetColumn(textSvBausteine, 0);
                Grid.SetRow(textSvBausteine, layoutGrid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(textSvBausteine, 4);
                layoutGrid.Children.Add(textSvBausteine);
            }


            Content = new ScrollView {Content = layoutGrid};

            // UWP shows the save action as an icon with no text; other platforms show the
            // localized apply caption without an icon.
            if (Device.RuntimePlatform == Device.UWP)
            {
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnUebernehmenClicked, ToolbarItemOrder.Primary));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonUebernehmen, null, OnUebernehmenClicked, ToolbarItemOrder.Primary));
            }
        }

        private void Muelltgr_Tapped(object sender, EventArgs e)
        {
            ((Editor) _editorBemerkungView.Content).Text = "";
        }

        private void TextbausteinTapped(Textbaustein baustein)
        {
            var editor = (Editor)_editorBemerkungView.Content;
            // The module text is appended with a trailing space so that consecutive taps stay
            // separated; null editor text concatenates as empty.
            editor.Text = editor.Text +  baustein.Text + " ";
        }

        /// <summary>
        /// Adds one auto-height row with the caption in column 0 and the value spanning columns 1
        /// and 2.
        /// </summary>
        private static void AddRowDefinition(Label label, Label label2, Grid grid)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.Children.Add(label, 0, grid.RowDefinitions.Count - 1);
            grid.Children.Add(label2, 1, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(label2, 2);
        }

        private void BemerkungEditierenPage_TextChanged(object sender, TextChangedEventArgs e)
        {
            string textStr = ((Editor)sender).Text;

            // Over the limit, the text is cut to exactly the maximum; that assignment raises
            // TextChanged again, which then takes the else branch, so text 3 characters too long
            // ends up at the limit with the counter showing 0.
            if (textStr.Length > ZeitbuchungViewModel.BemerkungMaxLaenge)
            {
                ((Editor)sender).Text = textStr.Substring(0, ZeitbuchungViewModel.BemerkungMaxLaenge);
            }
            else
            {
                // The counter text is set only here, so it stays empty until the first edit.
                _labelVerfuegbar.Text = string.Format(AppResources.ZeichenVerfuegbar,
                    ZeitbuchungViewModel.BemerkungMaxLaenge - ((Editor)sender).Text.Length);
            }
        }

        private static Label CreateDataLabel(string txt)
        {
            return new Label
            {
                Text = txt,
                Style = (Style)Application.Current.Resources["labelInfoStyle"]
            };
        }

        private void OnUebernehmenClicked()
        {
            // The switch is not data-bound, so its state reaches the view model only at this
            // point, just before the booking is completed.
            _zeitbuchungViewModel.AusserHaus = _ausserHausSsc.Checked;
            
            _zeitbuchungViewModel.ZeitbuchungAbschliessen();
        }

        public override bool OnNavigationBackButtonPressed()
        {
            // Back navigation cancels completion through the view model; the result is true in
            // every case.
            _zeitbuchungViewModel.AbschliessenAbbrechen();
            return true;
        }
    }
}
