/*
 * Builds a settings page for data transfer options in code, bound to the settings view model. The
 * work-start, after-booking and work-end sections appear only when both the time booking feature
 * flag and the time recording flag are set in the configuration. The app-start section and the
 * media section are always shown, though the media coupling switch depends on the same two flags.
 * Each boolean row is added through EinstellungenHelper with a view model property name as its
 * binding path. A toolbar item saves through the view model's SpeichernAsync, shown as an icon on
 * UWP and as text elsewhere.
 */
using System;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class EinstellungenDatenuebertragungPage : ContentPage
    {
        /// <summary>
        /// Held as the base type; the constructor accepts the concrete EinstellungenViewModel, and
        /// this page calls only SpeichernAsync on it directly.
        /// </summary>
        private readonly EinstellungenViewModelBase _einstellungenViewModel;
        private readonly AppKonfig _konfig;

        public EinstellungenDatenuebertragungPage(EinstellungenViewModel einstellungenViewModel, AppKonfig konfig)
        {
            _einstellungenViewModel = einstellungenViewModel;
            _konfig = konfig;
            InitGui();
        }


        private void InitGui()
        {
            Title = AppResourcesCommon.EinstellungenDatenuebertragung;
            Style = (Style)Application.Current.Resources["pageStyle"];
            // The property names passed as strings below and in AddGuiAppstart are binding paths
            // resolved against this view model.
            BindingContext = _einstellungenViewModel;

            // All four title labels are created up front, but each is added only where its section
            // is shown.
            var lTitelVorArbeitsbeginn = new Label { Text = AppResources.EinstellungenDatenuebertragungVorArbeitsbeginn, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
            var lTitelNachBuchung = new Label { Text = AppResources.EinstellungenDatenuebertragungNachBuchung, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
            var lTitelNachArbeitsende = new Label { Text = AppResources.EinstellungenDatenuebertragungNachArbeitsende, Style = (Style)Application.Current.Resources["labelTitelStyle"] };
            var lTitelMedienubertragung = new Label { Text = AppResources.EinstellungenDatenuebertragungMedienuebertragung, Style = (Style)Application.Current.Resources["labelTitelStyle"] };

            var sl = new StackLayout();

            // The same two-flag check is repeated below for the work-end section and for the media
            // coupling switch.
            if (_konfig.Get<bool>(AppKonfig.FeatureZeitbuchung) && _konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv))
            {
                sl.Children.Add(lTitelVorArbeitsbeginn);
                EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenDatenuebertragungZeitdatenSenden,
                    "AbgleichArbeitsbeginnZeitdaten", sl.Children);
                EinstellungenHelper.AddEinstellungBool(
                    AppResources.EinstellungenDatenuebertragungAuftraegeAbgleichen,
                    "AbgleichArbeitsbeginnStammdaten", sl.Children);

                sl.Children.Add(lTitelNachBuchung);
                EinstellungenHelper.AddEinstellungBool(
                    AppResources.EinstellungenDatenuebertragungZeitdatenSenden, "AbgleichNachBuchungZeitdaten",
                    sl.Children);
                EinstellungenHelper.AddEinstellungBool(
                    AppResources.EinstellungenDatenuebertragungAuftraegeAbgleichen, "AbgleichNachBuchungStammdaten",
                    sl.Children);
            }

            // Placed between the conditional blocks, so with both flags set the order is work
            // start, after booking, app start, work end, media.
            AddGuiAppstart(sl);

            if (_konfig.Get<bool>(AppKonfig.FeatureZeitbuchung) && _konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv))
            {
                sl.Children.Add(lTitelNachArbeitsende);
                EinstellungenHelper.AddEinstellungBool(
                    AppResources.EinstellungenDatenuebertragungZeitdatenSenden, "AbgleichArbeitsendeZeitdaten",
                    sl.Children);
                EinstellungenHelper.AddEinstellungBool(
                    AppResources.EinstellungenDatenuebertragungAuftraegeAbgleichen, "AbgleichArbeitsendeStammdaten",
                    sl.Children);
            }

            // The media title is always added, so with either flag off this section holds only the
            // WLAN switch.
            sl.Children.Add(lTitelMedienubertragung);
            if (_konfig.Get<bool>(AppKonfig.FeatureZeitbuchung) && _konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv))
            {
                EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenDatenuebertragungUebertragungZeitdatenKoppeln, "AbgleichMedienMitZeitdaten", sl.Children);
            }
            EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenDatenuebertragungUebertragungWLAN, "AbgleichMedienNurWLAN", sl.Children);

            // Wrapping the stack in a ScrollView lets the page scroll when its rows are taller
            // than the screen.
            Content = new ScrollView { Content = sl };

            // UWP gets an item with empty text and an icon image; other platforms get the
            // localized save text and no icon.
            if (Device.RuntimePlatform == "UWP")
            {
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnSpeichernClicked));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonSpeichern, null, OnSpeichernClicked));
            }
        }

        /// <summary>
        /// Builds the app-start title and one horizontal row that binds both the sync start time
        /// and its on/off switch, using only the passed stack and application resources.
        /// </summary>
        private static void AddGuiAppstart(StackLayout sl)
        {
            var lTitelAppstart = new Label
            {
                Text = AppResources.EinstellungenDatenuebertragungBeimOeffnen,
                Style = (Style) Application.Current.Resources["labelTitelStyle"]
            };
            var labelAbstandstart = new Label
            {
                Text = AppResources.EinstellungenDatenuebertragungGesamtabgleich,
                Style = (Style) Application.Current.Resources["labelDatenOhneRandStyle"]
            };
            // The format gives a 24-hour time with a literal h suffix, for example 07:30 h.
            var timePickerStart = new TimePicker
            {
                Format = "HH:mm 'h'",
                Style = (Style) Application.Current.Resources["timePickerOhneRandStyle"]
            };
            // TimePicker.Time is a TimeSpan, so the bound view model property must be a TimeSpan
            // too.
            timePickerStart.SetBinding(TimePicker.TimeProperty, "AbgleichAppstartTimeSpan");
            // This blank label expands to fill the free width, which pushes the switch to the
            // right edge of the row.
            var labelAbstand = new Label
            {
                Text = " ",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style) Application.Current.Resources["labelAbstandStyle"]
            };

            var switchAppstart = new Switch {HorizontalOptions = LayoutOptions.End};
                switchAppstart.SetBinding(Switch.IsToggledProperty, "AbgleichAppstart");

            var daten = new StackLayout
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, FentetorStyle.RandLabelDatenOben,
                    FentetorStyle.AbstandGlobalRechts, FentetorStyle.RandLabelDatenUnten)
            };
            daten.Children.Add(labelAbstandstart);
            daten.Children.Add(timePickerStart);
            daten.Children.Add(labelAbstand);
            daten.Children.Add(switchAppstart);
            
            sl.Children.Add(lTitelAppstart);
            sl.Children.Add(daten);
        }

        /// <summary>
        /// The toolbar item takes a plain Action, so the handler is async void and the saving
        /// itself is left to the view model.
        /// </summary>
        private async void OnSpeichernClicked()
        {
            await _einstellungenViewModel.SpeichernAsync();
        }
    }
}
