/*
 * Lists the user's vacation requests and opens the edit page, either for a new request or for a
 * tapped one. The page asks the view model to reload its data, binds the list to the Urlaube
 * collection and draws each entry with UrlaubListCell, whose controls bind to properties of the
 * row item. Before pushing UrlaubEditPage, the page puts the request to edit into the shared view
 * model, because the edit page reads that request in its constructor.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Logging;
using Fentetor.App2.Functions;

namespace Fentetor.App2.Views
{

    /// <summary>
    /// The DataTemplate creates this cell for each displayed item, so every binding in it resolves
    /// against that row's request.
    /// </summary>
    internal class UrlaubListCell : ViewCell
    {
        public UrlaubListCell()
        {
            Image imageIcon = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20
            };
            // The icon is fixed at 20 by 20, and the converter turns the request status into its
            // image source.
            imageIcon.SetBinding(Image.SourceProperty, new Binding(nameof(UrlaubsantragGuiItem.Antragstatus), converter: new UrlaubsantragstatusToImageConverter()));

            Label labelDatumString = new Label
            {
                TextColor = FentetorStyle.FarbeListeNormal,
                FontAttributes = FontAttributes.Bold,
                FontSize = FentetorStyle.FontSizeMittel
            };
            labelDatumString.SetBinding(Label.TextProperty, nameof(UrlaubsantragGuiItem.VonBisString));
            StackLayout horizontalStackLayoutIconUrlaubsantrag = new StackLayout
            {
                Children = { imageIcon, labelDatumString},
                Orientation = StackOrientation.Horizontal
            };

            Label labelStatus = new Label
            {
                Text = AppResources.LabelStatus,
                TextColor = FentetorStyle.FarbeListeDetail,
                FontSize = FentetorStyle.FontSizeKlein
            };

            Label labelStatusWert = new Label
            {
                TextColor = FentetorStyle.FarbeListeDetail,
                FontSize = FentetorStyle.FontSizeKlein
            };
            labelStatusWert.SetBinding(Label.TextProperty, nameof(UrlaubsantragGuiItem.AntragstatusString));

            // The fixed width of 90 keeps the abbreviated title aligned. The value beside it fills
            // the rest of the row and is cut off at the end, so a long remark takes one line.
            Label labelBemerkungGenehmiger = new Label
            {
                Text = AppResources.UrlaubsantragBemerkungGenehmigerAbk,
                TextColor = FentetorStyle.FarbeListeDetail,
                FontSize = FentetorStyle.FontSizeKlein,
                MaxLines = 1,
                WidthRequest = 90,
            };

            Label labelBemerkungGenehmigerWert = new Label
            {
                TextColor = FentetorStyle.FarbeListeDetail,
                FontSize = FentetorStyle.FontSizeKlein,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            labelBemerkungGenehmigerWert.SetBinding(Label.TextProperty, nameof(UrlaubsantragGuiItem.BemerkungGenehmiger));

            StackLayout verticalStackLayoutBemerkungGenehmiger = new StackLayout
            {
                Children = { labelBemerkungGenehmiger, labelBemerkungGenehmigerWert },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // The whole remark row is hidden for requests without an approver remark.
            // HasUnevenRows on the list lets those shorter rows take their own height.
            verticalStackLayoutBemerkungGenehmiger.SetBinding(VisualElement.IsVisibleProperty, nameof(UrlaubsantragGuiItem.HatBemerkungGenehmiger));

            // Status in senkrechtem StackLayout
            StackLayout horizontalStackLayoutDaten = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    horizontalStackLayoutIconUrlaubsantrag,

                    new StackLayout
                    {
                        Children = {
                            labelStatus,
                            labelStatusWert
                        },
                    Orientation = StackOrientation.Horizontal
                    },
                    verticalStackLayoutBemerkungGenehmiger
                }
            };

            // The data column expands from the left, and the arrow image is pushed to the right
            // end of the row.
            StackLayout mainStackLayout = new StackLayout
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, FentetorStyle.AbstandListeObenUnten, FentetorStyle.AbstandGlobalRechts, FentetorStyle.AbstandListeObenUnten),
                Children =  {
                    horizontalStackLayoutDaten,
                    new Image
                    {
                        Source = "pfeil_rechts.png",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        WidthRequest = 20,
                        HeightRequest = 20
                    }
                }
            };

            View = mainStackLayout;
        }
    }


    public class UrlaubListPage : ContentPage
    {
        private readonly Logger _logger;
        private readonly UrlaubViewModel _urlaubViewModel;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel;
        private readonly ListView _listView;


        public UrlaubListPage(UrlaubViewModel urlaubViewModel, DatenuebertragungViewModel datenuebertragungViewModel, Logger logger)
        {
            _urlaubViewModel = urlaubViewModel;
            _datenuebertragungViewModel = datenuebertragungViewModel;
            _logger = logger;
           
            _logger.Trace(GetType(), "UrlaubListPage()");

            // Data is reloaded only here, when the page is constructed. Later appearances just
            // reassign the collection in OnAppearing.
            _urlaubViewModel.DatenNeuLaden();

            BindingContext = _urlaubViewModel;

            _listView = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                ItemTemplate = new DataTemplate(typeof(UrlaubListCell)),
            };
            _listView.SetBinding(ListView.ItemsSourceProperty, nameof(UrlaubViewModel.Urlaube));
            // ItemTapped takes a void handler, so the lambda awaits the Task-returning method.
            _listView.ItemTapped += async (s, e) => await OnListItemTappedAsync(s, e);

            Title = AppResources.MenueUrlaubsantraege;

            Padding = new Thickness(0, 0, 0, 0);

            Style = (Style)Xamarin.Forms.Application.Current.Resources["pageStyle"];
            Content = _listView;

            // A toolbar entry with an icon and no text; selecting it starts a new request.
            ToolbarItems.Add(new ToolbarItem("", "button_plus_weiss.png", OnNeuSelected, ToolbarItemOrder.Default));
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Assigns the view model's current collection each time the page shows, for example
            // after returning from the edit page, so the list shows Urlaube as it is then.
            _listView.ItemsSource = _urlaubViewModel.Urlaube;
        }



        private void OnNeuSelected()
        {
            _logger.Info(GetType(), "Neuen Urlaubsantrag erzeugen");

           
            // This call must come before the page is created, because UrlaubEditPage reads
            // BearbeiteterUrlaubsantrag in its constructor.
            _urlaubViewModel.UrlaubsantragErzeugen();

            Navigation.PushAsync(new UrlaubEditPage(_urlaubViewModel, _logger));
        }


        private async Task OnListItemTappedAsync(object sender, ItemTappedEventArgs e)
        {
            // Items come from the bound collection as UrlaubsantragGuiItem. The next line clears
            // the selection so the tapped row does not stay highlighted on return.
            UrlaubsantragGuiItem urlaubsanatrag = (UrlaubsantragGuiItem)e.Item;
            ((ListView)sender).SelectedItem = null;

            _logger.Info(GetType(), $"Zeile mit ID {urlaubsanatrag.Id} ausgewählt");

            // Loads the request by id into the view model before the edit page is built, for the
            // same reason as in OnNeuSelected.
            _urlaubViewModel.UrlaubsantragLaden(urlaubsanatrag.Id);
            await Navigation.PushAsync(new UrlaubEditPage(_urlaubViewModel, _logger));
        }
    }
}
