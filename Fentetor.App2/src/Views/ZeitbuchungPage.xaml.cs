/*
 * Builds the time-booking screen in code, with a ZeitbuchungViewModel as the binding context for
 * every bound control. The constructor stores its dependencies, sets the title and style, hooks
 * the Appearing event, builds the layout and then passes the fromHandauftrag flag to SetzeInfo.
 * Each time the page appears, PruefeAuswahlGeaendert runs, and any exception from it is logged and
 * shown as an alert rather than rethrown. The layout stacks an order and service selection
 * control, a booking button, a reset row and a status row inside a scroll view, and the last two
 * rows change visibility from the same AuswahlGeaendert property.
 */
using System;

using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;

using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public partial class ZeitbuchungPage : ContentPage
    {
        readonly IApp _app;
        readonly AppKonfig _konfig;
        readonly Fentetor.Apps.Common.Logging.Logger _logger;
        readonly ZeitbuchungViewModel _zeitbuchungViewModel;
        
        /// <summary>
        /// Set in InitPageContent. Because it is bound to ZeitBuchenCommand, Xamarin.Forms enables
        /// or disables it according to the command's CanExecute.
        /// </summary>
        Button _buttonZeitBuchen;
        
        public ZeitbuchungPage(ZeitbuchungViewModel zeitbuchungViewModel, bool fromHandauftrag, IApp app, AppKonfig konfig, Fentetor.Apps.Common.Logging.Logger logger)
        {
            _app = app;
            _konfig = konfig;
            _logger = logger;
            _zeitbuchungViewModel = zeitbuchungViewModel;

            _logger.Trace(GetType(), "ZeitbuchungPage()");

            Title = AppResources.MenueZeitbuchung;
            
            Style = (Style)Application.Current.Resources["pageStyle"];

            BindingContext = _zeitbuchungViewModel;

            // Appearing fires only when the page is shown, so the selection check always runs
            // after the constructor has finished building the content.
            this.Appearing += OnAppearing;

            InitPageContent();

            // Runs after InitPageContent, so every binding already exists when the view model
            // publishes its initial info. The second argument is always false here.
            _zeitbuchungViewModel.SetzeInfo(fromHandauftrag, false);
        }

        private void OnAppearing(object sender, EventArgs e)
        {
            try
            {
                // Called on every appearance, not only the first, so a selection changed on
                // another page is picked up when the user comes back.
                _zeitbuchungViewModel.PruefeAuswahlGeaendert();
            }
            catch (Exception ex)
            {
                // The log entry puts the exception type, message and stack trace on one line, with
                // the stack trace after an "@@@" separator.
                _logger.Error(GetType(), String.Format("{0} beim Öffnen der ZeitbuchungPage: {1} @@@ {2}", ex.GetType().Name, ex.Message, ex.StackTrace));
                // The fixed text "ZeitbuchungPage" fills the first placeholder of the resource
                // format, followed by the exception type name and message.
                _app.ShowAlert(Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupFehler, String.Format(AppResources.MenueDetailPageFehler, "ZeitbuchungPage", ex.GetType().Name, ex.Message));
            }
        }
        
        /// <summary>
        /// Initialisierung der Content-Anzeige
        /// </summary>
        void InitPageContent()
        {
            StackLayout StackLayoutContent = new StackLayout();

            // Auftrag/Leistung-Auswahl-Control
            var z = new Controls.AuftragLeistungAuswahlControl();
            // These paths resolve against _zeitbuchungViewModel, which is set as the control's
            // BindingContext two lines below.
            z.SetBinding(Controls.AuftragLeistungAuswahlControl.AuftragBaumViewModelProperty, "AuftragsbaumViewModel");
            z.SetBinding(Controls.AuftragLeistungAuswahlControl.LeistungListViewModelProperty, "LeistungAuswahlViewModel");
            z.BindingContext = _zeitbuchungViewModel;
            StackLayoutContent.Children.Add(z);

            // Zeit-Buchung-Button
            _buttonZeitBuchen = new Button
            {
                Command = _zeitbuchungViewModel.ZeitBuchenCommand,
                Text = AppResources.ZeitbuchungBuchen,
                Style = (Style)Application.Current.Resources["buttonStyle"],
            };
            StackLayoutContent.Children.Add(_buttonZeitBuchen);

            // Button "Auswahl zurücksetzen"
            Grid grid_ZuruecksetzenButton = new Grid() { Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0) };
            // This reset row is visible only while AuswahlGeaendert is true.
            grid_ZuruecksetzenButton.SetBinding(Xamarin.Forms.Grid.IsVisibleProperty, "AuswahlGeaendert");
            grid_ZuruecksetzenButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            grid_ZuruecksetzenButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Only the image gets this gesture, so tapping the label next to it does not reset the
            // selection.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Command = _zeitbuchungViewModel.AuswahlZuruecksetzenCommand;

            Xamarin.Forms.Image imageZuruecksetzen = new Xamarin.Forms.Image
            {
                Source = "zuruecksetzen.png",

            };
            imageZuruecksetzen.GestureRecognizers.Add(tapGesture);
            grid_ZuruecksetzenButton.Children.Add(imageZuruecksetzen, 0, 0);

            Label labelAuswahlZuruecksetzen = new Label
            {
                Text = AppResources.AuswahlZuruecksetzen,
                Style = (Style)Application.Current.Resources["labelInfoStyle"],
                VerticalTextAlignment = TextAlignment.Center,
            };
            grid_ZuruecksetzenButton.Children.Add(labelAuswahlZuruecksetzen, 1, 0);
            StackLayoutContent.Children.Add(grid_ZuruecksetzenButton);

            // Button-Zeile "Aktuellen Arbeitsstatus anzeigen" (mit Standort-Anzeige in zweiter Zeile, wenn Position-Feature)
            Grid grid_StatusButton = new Grid() { Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0) };
            // Bound to the same AuswahlGeaendert as the reset row, but through
            // NegateBoolConverter.
            grid_StatusButton.SetBinding(Xamarin.Forms.Grid.IsVisibleProperty, "AuswahlGeaendert", converter: new NegateBoolConverter(), stringFormat: null);
            grid_StatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            grid_StatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Starts with a single auto-height row. A second row is added below only when location
            // display is enabled.
            grid_StatusButton.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            Xamarin.Forms.Image imageStatus = new Xamarin.Forms.Image {Source = ImageSource.FromFile("icon_pfeil_rechts.png") };
            // The arrow has its own visibility binding, so the status text can show without it.
            imageStatus.SetBinding(VisualElement.IsVisibleProperty, "StatusAnzeigen");
            grid_StatusButton.Children.Add(imageStatus, 0, 0);

            Label labelStatus = new Label { Style = (Style)Application.Current.Resources["labelInfoStyle"], VerticalOptions = LayoutOptions.Center};
            labelStatus.SetBinding(Label.TextProperty, "Status");
            grid_StatusButton.Children.Add(labelStatus, 1, 0);

            // Both configuration values must be true. If either is false, the row keeps one line
            // with no location label.
            if (_konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert && _konfig.GetKonfig<bool>(AppKonfig.PositionAktiv).Wert)
            {
                Label labelStandort = new Label { Style = (Style)Application.Current.Resources["labelInfoStyle"], VerticalOptions = LayoutOptions.Center };
                labelStandort.SetBinding(Label.TextProperty, "StandortText");
                labelStandort.SetBinding(VisualElement.IsVisibleProperty, "StandortSichtbar");
                grid_StatusButton.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid_StatusButton.Children.Add(labelStandort, 1, 1);
                // The image spans both rows, so the arrow stays to the left of the status line and
                // the location line, which sit in column 1 at rows 0 and 1.
                Xamarin.Forms.Grid.SetRowSpan(imageStatus, 2);
            }
            StackLayoutContent.Children.Add(grid_StatusButton);

            // The scroll view lets the stacked content grow past the screen height, for example
            // when the selection control expands.
            var Scroll = new ScrollView
            {
                Content = StackLayoutContent,
            };

            Content = Scroll;
        }
    }

}
