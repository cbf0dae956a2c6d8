/*
 * Shows one level of a material tree as a list page, with a debounced search across all materials
 * and navigation into subgroups, material details and the edit page. The constructor loads the
 * children of the given group into _treenodelist and binds them to a CollectionView. Typing
 * restarts a 500 ms timer, and when it fires, SearchAsync swaps the list to matches from the view
 * model's full Alle list, shown with a path template. Tapping a group pushes another
 * MaterialBaumPage that shares the same view models, so GewaehltesItem set on any level is visible
 * to the info and edit pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;

using Fentetor.Apps.Common.ViewModels;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.App2.Functions;
using Fentetor.App2.Interfaces;
using Fentetor.App2.ViewModels;
using System.Timers;

namespace Fentetor.App2.Views
{
    /// <summary>
    /// Plain data holder for a menu entry; IsEnabled starts as true unless set otherwise.
    /// </summary>
    internal class FentetorMenueItem
    {
        public string ImgSource { get; set; }
        public EMenuId MenuId { get; set; }
        public string Titel { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    public class MaterialBaumPage : FentetorContentPage
    {
        private readonly MaterialgruppeId? _gruppeId;
        private readonly IAlertHandler _app;
        private readonly Logger _logger;
        private readonly CollectionView _listview;
        /// <summary>
        /// Children of this page's group, groups first; also the source restored when a search is
        /// cleared.
        /// </summary>
        private List<MaterialbaumItem> _treenodelist;
        private readonly SearchBar _searchBar = new SearchBar();
        /// <summary>
        /// Debounce timer: it elapses 500 ms after the last text change and then switches itself
        /// off.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer(500);

        /// <summary>
        /// True while the list shows search results, so that clearing the text restores the normal
        /// list once.
        /// </summary>
        private bool _searched = false;
        private readonly IMaterialBearbeitenViewModel _materialBearbeitenViewModel;
        private readonly MaterialBaumViewModel _materialBaumViewModel;

        public MaterialBaumPage(MaterialgruppeId? gruppeId, IMaterialBearbeitenViewModel materialBearbeitenViewModel, MaterialBaumViewModel materialBaumViewModel, IAlertHandler app, Logger logger)
        {
            _app = app;
            _logger = logger;
            _gruppeId = gruppeId;
            _materialBaumViewModel = materialBaumViewModel;
            _materialBearbeitenViewModel = materialBearbeitenViewModel;
            Style = (Application.Current.Resources["pageStyle"] as Style);

            // Must run before the CollectionView is built below, because its ItemsSource takes the
            // list this fills.
            HoleMaterialienliste(gruppeId);

            _searchBar.Placeholder = AppResourcesCommon.Suche;
            _searchBar.TextChanged += SearchBarTextChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                _searchBar.HeightRequest = 45;
            }
            var itemAdd = new ToolbarItem
            {
                IconImageSource = "button_plus_weiss",
                Order = ToolbarItemOrder.Primary
            };
            itemAdd.Clicked += OnAddClicked;
            ToolbarItems.Add(itemAdd);

            var listview = new CollectionView { ItemsSource = _treenodelist, ItemTemplate = GetNormalTemplate(), Style = (Application.Current.Resources["listStyle"] as Style) };
            _listview = listview;
            var treecontents = new StackLayout { Children = { _searchBar, _listview } };

            // Start enables the timer and the next line disables it again, so it stays idle until
            // the first text change.
            _timer.Elapsed += T_Elapsed;
            _timer.Start();
            _timer.Enabled = false;


            Padding = new Thickness(0, 0, 0, 0);
            Title = AppResourcesCommon.MaterialAuswaehlenTitel;
            Content = treecontents;


       }

        /// <summary>
        /// Runs on a timer thread. Only text with at least two characters is searched: "ab"
        /// searches, "a" does not. If the text drops to fewer than two characters after a search,
        /// the normal list comes back once.
        /// </summary>
        private async void T_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Enabled = false;
            if (!string.IsNullOrEmpty(_searchBar.Text) && _searchBar.Text.Length > 1) await SearchAsync(_searchBar.Text);
            else if (_searched)
            {
                await SearchAsync("");
                _searched = false;
            }
        }

        /// <summary>
        /// Row template for browsing. It reuses the SetGrid layout and puts the bound Bezeichnung
        /// label above the long text.
        /// </summary>
        private DataTemplate GetNormalTemplate()
        {
            return new DataTemplate(() =>
            {
                var wrapper = new Grid()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                SetGrid(wrapper);

                // SetGrid adds the description stack before the info stack, so First finds the
                // description column.
                var sl = wrapper.Children.First(c => c.GetType() == typeof(StackLayout)) as StackLayout;

                var mainLayout = new Label
                {
                    TextColor = FentetorStyle.FarbeListeNormal,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Style = (Application.Current.Resources["labelDatenOhneRandStyle"] as Style)
                };
                mainLayout.SetBinding(Label.TextProperty, nameof(MaterialbaumItem.Bezeichnung));

                sl.Children.Insert(0, mainLayout);

                var tgr = new TapGestureRecognizer
                {
                    Command = new Command<MaterialbaumItem>(OnMaterialsbaumItemTapped)
                };

                // Binding "." passes the row's own MaterialbaumItem as the command parameter.
                tgr.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                wrapper.GestureRecognizers.Add(tgr);

                return wrapper;

            });
        }

        /// <summary>
        /// Row template for search results. Instead of a plain name, it shows the item's
        /// Materialpfadteile so a hit can be placed in the tree.
        /// </summary>
        private DataTemplate GetSearchTemplate()
        {
            return new DataTemplate(() =>
            {
                var wrapper = new Grid()
                {
                };

                SetGrid(wrapper);

                var sl = wrapper.Children.First(c => c.GetType() == typeof(StackLayout)) as StackLayout;

                var mainLayout = new Fentetor.Apps.Common.Controls.BindableAuftragsStackLayout();
                mainLayout.SetBinding(Fentetor.Apps.Common.Controls.BindableAuftragsStackLayout.PfadteileProperty, nameof(MaterialbaumItem.Materialpfadteile));
                mainLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

                sl.Children.Insert(0, mainLayout);

                var tgr = new TapGestureRecognizer
                {
                    Command = new Command<MaterialbaumItem>(OnMaterialsbaumItemTapped)
                };

                tgr.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                wrapper.GestureRecognizers.Add(tgr);

                return wrapper;

            });
        }

        /// <summary>
        /// Builds the shared row grid with three columns: the icon at auto width, the text at star
        /// width, and the info button at auto width. Each template then inserts its own title
        /// control at the top of the text stack.
        /// </summary>
        private void SetGrid(Grid grid)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            grid.ColumnSpacing = 0;
            grid.RowSpacing = 0;

            grid.Margin = new Thickness(0, 10);
            grid.HorizontalOptions = LayoutOptions.Fill;

            var maimage = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.Fill,
                Margin = new Thickness(15, 0, 0, 0),
                HeightRequest = 35,
                WidthRequest = 35

            };
            
            maimage.SetBinding(Image.SourceProperty, "Source");
            Grid.SetColumn(maimage, 0);
            Grid.SetRow(maimage, 0);

            var maLang = new Label
            {
                TextColor = FentetorStyle.FarbeListeDetail,
                FontSize = 12,
                Margin = 0,
                VerticalTextAlignment = TextAlignment.Start,

            };
            maLang.SetBinding(Label.TextProperty, nameof(MaterialbaumItem.LangText));
            // The long-text label is hidden through the converter, depending on the LangText
            // value.
            maLang.SetBinding(VisualElement.IsVisibleProperty, nameof(MaterialbaumItem.LangText), converter: new Textlength2VisibleConverter());

            var stackDescLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0, 0, 0),
                Spacing = 0
            };
            stackDescLayout.Children.Add(maLang);
            // The text column's span comes from IstMaterial through a converter, which lets group
            // rows use the room of the info column that is hidden for them.
            stackDescLayout.SetBinding(Grid.ColumnSpanProperty, nameof(MaterialbaumItem.IstMaterial), converter: new Bool2ColumnSpanConverter());
            Grid.SetColumn(stackDescLayout, 1);
            Grid.SetRow(stackDescLayout, 0);

            grid.Children.Add(maimage);
            grid.Children.Add(stackDescLayout);
            
            // stack materialinfo
            var stackMaterialInfo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Margin = 0
            };
            stackMaterialInfo.SetBinding(IsVisibleProperty, nameof(MaterialbaumItem.IstMaterial));
            Grid.SetColumn(stackMaterialInfo, 2);
            Grid.SetRow(stackMaterialInfo, 0);

            // img materialinfo
            var imgMaterialInfo = new Image
            {
                Source = "button_info.png",
                Scale = 0.8,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            imgMaterialInfo.SetBinding(IsVisibleProperty, nameof(MaterialbaumItem.IstMaterial));

            // This recognizer sits on the info stack, so its sender is that StackLayout, which
            // Materialinfo_Tapped casts back to read the bound item.
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += Materialinfo_Tapped;
            stackMaterialInfo.GestureRecognizers.Add(tgr);

            var boxView1 = new BoxView { BackgroundColor = Color.Transparent, WidthRequest = 10 };
            stackMaterialInfo.Children.Add(boxView1);
            stackMaterialInfo.Children.Add(imgMaterialInfo);
            //----- stack materialinfo

            grid.Children.Add(stackMaterialInfo);
        }

        /// <summary>
        /// The selection goes into the shared view model before MaterialinfoPage is pushed, because
        /// that page receives the view model rather than the item.
        /// </summary>
        private async void Materialinfo_Tapped(object sender, EventArgs e)
        {
            var item = (((StackLayout)sender).BindingContext as MaterialbaumItem);
            if (!item.IstMaterial) return;
            _materialBaumViewModel.GewaehltesItem = item;
            await Navigation.PushAsync(new MaterialinfoPage(_materialBaumViewModel));
        }

        /// <summary>
        /// Switching Enabled off and on restarts the 500 ms countdown, so only a pause in typing
        /// triggers T_Elapsed.
        /// </summary>
        private void SearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            _timer.Enabled = false;
            _timer.Enabled = true;
        }

        /// <summary>
        /// Filters on a worker thread. Assignments to the CollectionView are posted to the main
        /// thread. Empty or whitespace text restores the normal template and _treenodelist.
        /// </summary>
        private async Task SearchAsync(string searchText)
        {
            await Task.Run(() =>
            {

                if (string.IsNullOrWhiteSpace(searchText))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _listview.ItemTemplate = GetNormalTemplate();
                        _listview.ItemsSource = _treenodelist;
                    });
                    return;
                }


                // A case-insensitive substring match on Bezeichnung or a non-null LangText, taken
                // from all items, not only this group. For example, "ROHR" matches "Kupferrohr".
                var q = _materialBaumViewModel.Alle.Where(i => i.Bezeichnung.ToLower().Contains(searchText.ToLower())
                                               ||
                                               (i.LangText != null && i.LangText.ToLower().Contains(searchText.ToLower()))
                           ).ToList();
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    _listview.ItemTemplate = GetSearchTemplate();
                    _listview.ItemsSource = q;
                });

                _searched = true;


            });
        }

        public void HoleMaterialienliste(MaterialgruppeId? gruppeId)
        {
            //Hole alle Materialien im Materialbaum 
            var atnMaterialbaumRoot = _materialBaumViewModel.GetMatierialbaumRoot();
            // Takes the items whose GruppeId equals the given id. OrderBy on !IstGruppe sorts
            // false before true, so groups come first, and each part is sorted by Bezeichnung.
            // Reassigning this field doesn't rebind the list view; SearchAsync only picks it up
            // when the search text is cleared.
            _treenodelist =
                atnMaterialbaumRoot.Search(atn => atn.Item.GruppeId == gruppeId).Select(a => a.Item).OrderBy(atn=>!atn.IstGruppe)
                    .ThenBy(ai => ai.Bezeichnung)
                    .ToList();

        }

        public async void OnMaterialsbaumItemTapped(MaterialbaumItem item)
        {

            try
            {
                _materialBaumViewModel.GewaehltesItem = item;

                // A group opens a new level with the same view models. A material opens the edit
                // page with true, while the add button passes false.
                if (item.IstGruppe)
                {
                    #region Materialouptgruppe ausgewählt
                    MaterialBaumPage gruppenPage = new MaterialBaumPage((MaterialgruppeId)item.Id, _materialBearbeitenViewModel, _materialBaumViewModel, _app, _logger);
                    await Navigation.PushAsync(gruppenPage);
                    #endregion
                }
                else
                {
                    #region Material ausgewählt
                    await _materialBearbeitenViewModel.BearbeitenPageOeffnenAsync(_materialBaumViewModel, true);
                    #endregion
                }

            }
            catch (Exception ex)
            {
                _logger.Error(GetType(), "Exception in OnItemTapped: " + ex + ": " + ex.StackTrace);
                await _app.ShowAlert(AppResourcesCommon.PopupFehler,
                    String.Format(AppResourcesCommon.MaterialbaumAuswahlFehler, ex.GetType().Name, ex.Message));
            }

        }

        /// <summary>
        /// Posts the pop of all tree pages to the main thread, so it can be invoked from any
        /// thread.
        /// </summary>
        public void CloseCallBack()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopMaterialBaumPagesAsync();
            });
        }

        public async Task PopMaterialBaumPagesAsync()
        {
            // A copy of the stack, so pages can be removed while looping. Example: [Start,
            // Baum(0), Baum(5), this] removes Baum(0) and Baum(5), then pops this, leaving
            // [Start]. Pages of other types stay.
            var pages = Navigation.NavigationStack.ToList<Page>();

            _logger.Debug(GetType(), "PopMaterialsBaumPagesAsync() pages.Count=" + pages.Count);
            foreach (Page page in pages)
            {
                if (page is MaterialBaumPage)
                {
                    // remove pages except this
                    if (page != this)
                    {
                        Navigation.RemovePage(page);
                        continue;
                    }

                    //pop this
                    await Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Schedules OnBackAsync on the main thread and returns true; the actual navigation is done
        /// by OnBackAsync.
        /// </summary>
        public override bool OnNavigationBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await OnBackAsync();

            });
            return true;
        }

        protected async Task OnBackAsync()
        {
            // Group id 0 is the top level, where back leaves the whole tree. A null id is not
            // equal to 0, so it takes the else branch.
            if (_gruppeId == (MaterialgruppeId)0)
            {
                _logger.Debug(GetType(), "OnBackAsync() oberste Ebene");
                await PopMaterialBaumPagesAsync();
            }
            else
            {
                // On lower levels, back pushes a fresh top-level page instead of popping to the
                // parent.
                var wurzelPage = new MaterialBaumPage((MaterialgruppeId)0, _materialBearbeitenViewModel, _materialBaumViewModel, _app, _logger);
                await Navigation.PushAsync(wurzelPage);
            }
        }

        /// <summary>
        /// Opens the edit page with false, unlike the true passed when an existing material is
        /// tapped.
        /// </summary>
        protected async void OnAddClicked(object sender, EventArgs args)
        {
            await _materialBearbeitenViewModel.BearbeitenPageOeffnenAsync(_materialBaumViewModel, false);
        }


    }
}
