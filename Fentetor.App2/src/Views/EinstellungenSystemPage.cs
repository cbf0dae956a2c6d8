/*
 * Builds the system settings page in code and binds every control by property name to the settings
 * view model set as BindingContext. The constructor resets the unlock word and decides whether the
 * page starts unlocked, then reloads the view model and calls InitGui. InitGui shows either the
 * full edit content or a small unlock form. A matching unlock word sets GuiEntsperrt and rebuilds
 * the page through InitContentEdit. InitContentEdit adds sections according to configuration
 * feature flags. Save actions from the toolbar or the inline button go to the view model's
 * SpeichernAsync.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    /// <summary>
    /// Page erzeugt eine Einstellungen-Seite
    /// </summary>
    public class EinstellungenSystemPage : ContentPage
    {
        private readonly AppKonfig _konfig;
        private readonly IApp _app;
        private readonly EinstellungenViewModel _einstellungenViewModel;
        private readonly Logger _logger;
        /// <summary>
        /// When true, the page skips the unlock form, shows only the access-data section and adds
        /// an inline save button.
        /// </summary>
        private readonly bool _nurZugangsdaten;

        public EinstellungenSystemPage(IApp app, EinstellungenViewModel einstellungenViewModel, AppKonfig konfig, Logger logger, bool nurZugangsdaten)
        {
            _einstellungenViewModel = einstellungenViewModel;
            _konfig = konfig;
            _nurZugangsdaten = nurZugangsdaten;
            _app = app;
            _logger = logger;

            // Entsperrbutton zuruecksetzen
            _einstellungenViewModel.Entsperrwort = null;
            // This must be set before InitGui, which reads it to choose between edit content and
            // the unlock form; an attached debugger also skips the unlock step.
            _einstellungenViewModel.GuiEntsperrt = Debugger.IsAttached || _nurZugangsdaten;

            // This is called before InitGui so any values it sets are already present when the
            // bindings attach.
            _einstellungenViewModel.DatenNeuLaden();

            InitGui();
        }

        /// <summary>
        /// Replaces the page content with a scroll view holding the sections in a fixed order:
        /// access data, modules, remark, position, time data and data transfer. It runs from
        /// InitGui or after a successful unlock.
        /// </summary>
        protected void InitContentEdit()
        {
            // Stack fuer den Content erzeugen
            var stackLayout = new StackLayout();

            // Scroll-Content
            ScrollView scroll = new ScrollView { Content = stackLayout };
            // The ResourceDictionary indexer throws KeyNotFoundException if the application
            // resources lack this key; the same applies to every style lookup on this page.
            scroll.Style = (Style)Application.Current.Resources["pageLayoutStyle"];
            Content = scroll;

            InitContentZugangsdaten(stackLayout.Children);

            // In access-data-only mode all feature sections are skipped.
            if (!_nurZugangsdaten)
            {
                // Module
                if (_konfig.Get<bool>(AppKonfig.FeatureZeitbuchung) &&
                    _konfig.Get<bool>(AppKonfig.FeatureFormular))
                {
                    // The module switches appear only when both time booking and forms are enabled
                    // as features.
                    InitContentModule(stackLayout.Children);
                }

                // Bemerkung und Position wird nur bei aktivierter Zeiterfassung angezeigt
                if (_konfig.Get<bool>(AppKonfig.FeatureZeitbuchung))
                {
                    // This reads the configuration, not the view model, so changing the module
                    // switch on this page does not add or remove these sections; nothing here
                    // rebuilds the page on that change.
                    if (_konfig.Get<bool>(AppKonfig.ZeiterfassungAktiv))
                    {
                        InitContentBemerkungsfeld(stackLayout.Children);

                        // Positionsfeld ausblenden fuer Windows
                        if (Device.RuntimePlatform != Device.UWP && _konfig.Get<bool>(AppKonfig.FeaturePosition))
                        {
                            // The position section needs a non-UWP platform and the position
                            // feature flag.
                            InitContentPosition(stackLayout.Children);
                        }

                        // Zeitbuchungsoptionen

                        InitContentZeitbuchungen(stackLayout.Children);
                    }
                }

                // Datenübertragung
                InitContentDatenuebertragung(stackLayout.Children);
            }

            // Toolbar
            ToolbarItems.Clear();
            if (Device.RuntimePlatform == Device.UWP)
            {
                // On UWP the save item shows only an icon and no text.
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnSpeichernClicked, ToolbarItemOrder.Default, 0));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonSpeichern, null, OnSpeichernClicked, ToolbarItemOrder.Default, 0));
            }

            // Speichern-Button wenn nur Zugangsdaten angezeigt werden
            if (_nurZugangsdaten)
            {
                // This inline button calls the same save handler as the toolbar item.
                Button speichernButton = new Button
                {
                    Text = AppResourcesCommon.ButtonSpeichern,
                    IsEnabled = true,
                    Style = (Style)Application.Current.Resources["buttonStyle"]
                };
                speichernButton.Clicked += (sender, e) =>
                {
                    OnSpeichernClicked();
                };
                stackLayout.Children.Add(speichernButton);
            }
        }

        private void InitContentModule(IList<View> views)
        {
            // Überschrifft
            var labelUeberschriftModule = new Label
            {
                Text = AppResources.EinstellungenModule,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };
            views.Add(labelUeberschriftModule);

            // Zeiterfassung
            EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenZeiterfassung, nameof(_einstellungenViewModel.ZeiterfassungAktiv), views);

            // Formularerfassung
            EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenFormularerfassung, nameof(_einstellungenViewModel.FormularerfassungAktiv), views);
        }

        private void InitContentBemerkungsfeld(IList<View> views)
        {
            // The three choices are listed in the order deactivated, active, mandatory. The helper
            // receives the property name Bemerkungsfeld for binding.
            object[] items =
            {
                AppResources.EinstellungenBemerkungsfeldDeaktiviert,
                AppResources.EinstellungenBemerkungsfeldAktiv,
                AppResources.EinstellungenBemerkungsfeldPflichtfeld
            };
            GuiFunctions.AddPickerIndexMitLabel(AppResources.EinstellungenBemerkung, items,
                nameof(_einstellungenViewModel.Bemerkungsfeld), null, views);
        }

        private void InitContentPosition(IList<View> views)
        {
            // Überschrifft
            var labelUeberschriftPosition = new Label
            {
                Text = AppResources.EinstellungenPosition,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };
            views.Add(labelUeberschriftPosition);

            // Position speichern
            EinstellungenHelper.AddEinstellungBool(AppResources.EinstellungenPositionSpeichern, nameof(EinstellungenViewModel.PositionAktiv), views);
        }

        private void InitContentZeitbuchungen(IList<View> views)
        {
            // Ueberschrift
            var zeitdatenTitel = new Label
            {
                Text = AppResources.EinstellungenZeitdaten,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };

            // IsToggled = true is only the starting value; the binding to ZeitdatenAktiviert below
            // replaces it as soon as it is set.
            var zeitdatenToggle = new Xamarin.Forms.Switch { IsToggled = true, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.End, Margin = new Thickness(0, 0, FentetorStyle.AbstandGlobalRechts, 0) };

            // The title and the switch share one horizontal row. StartAndExpand on the title
            // pushes the switch to the right edge.
            var titelLayout = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill };
            titelLayout.Children.Add(zeitdatenTitel);
            titelLayout.Children.Add(zeitdatenToggle);

            // Maximale Rückwirkung in Anzahl von Tagen

            // Einstellung
            var sliderAnzahlTage = new Slider { Maximum = 40, Minimum = 1, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0) };
            // Label zum Darueberstehen
            var tageLabel = new Label { Text = string.Format(AppResources.ZeitdatenTageRueckwirkend, sliderAnzahlTage.Value), VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Center, Style = (Style)Application.Current.Resources["labelDatenStyleBlack"] };
            if (!zeitdatenToggle.IsToggled)
            {
                tageLabel.Style = (Style)Application.Current.Resources["labelDatenStyle"];
            }

            var tageLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = FentetorStyle.FarbeHintergrundLabel };
            tageLayout.Children.Add(tageLabel);
            tageLayout.Children.Add(sliderAnzahlTage);
            // This snaps drags to whole days, for example 7.6 becomes 8. Setting Value to 8 raises
            // ValueChanged once more, but Convert gives 8 again and assigning an equal value
            // raises no further change, so the loop ends.
            sliderAnzahlTage.ValueChanged += (sender, e) =>
            {
                sliderAnzahlTage.Value = Convert.ToInt32(e.NewValue);
                // The invariant culture keeps the day count free of culture-specific formatting.
                tageLabel.Text = string.Format(AppResources.ZeitdatenTageRueckwirkend, sliderAnzahlTage.Value.ToString(CultureInfo.InvariantCulture));
            };
            zeitdatenToggle.Toggled += (sender, e) =>
            {
                // Disabling both the slider and its label, and swapping the label style, show that
                // the day setting no longer applies while time data is off.
                sliderAnzahlTage.IsEnabled = tageLabel.IsEnabled = e.Value;
                if (tageLabel.IsEnabled)
                {
                    tageLabel.Style = (Style)Application.Current.Resources["labelDatenStyleBlack"];
                    tageLabel.Margin = new Thickness(0, 10, 0, 10);
                }
                else
                {
                    tageLabel.Style = (Style)Application.Current.Resources["labelDatenStyle"];
                    tageLabel.Margin = new Thickness(0, 10, 0, 10);
                }
            };

            // The bindings are attached after the handlers. The first bound values then pass
            // through ValueChanged and Toggled, which update the label text and the enabled state.
            // If the bound flag equals the initial true, Toggled does not fire and everything
            // stays enabled.
            sliderAnzahlTage.SetBinding(Slider.ValueProperty, nameof(EinstellungenViewModel.ZeitdatenTage));
            zeitdatenToggle.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, nameof(EinstellungenViewModel.ZeitdatenAktiviert));

            views.Add(titelLayout);
            views.Add(tageLayout);
        }

        private void InitContentDatenuebertragung(IList<View> views)
        {
            // Überschrifft
            var labelUeberschriftDatenuebertragung = new Label
            {
                Text = AppResourcesCommon.EinstellungenDatenuebertragung,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };
            views.Add(labelUeberschriftDatenuebertragung);

            // Untermenue mit Listener
            TapGestureRecognizer tapGestureDatenuebertragung = new TapGestureRecognizer();
            tapGestureDatenuebertragung.Tapped += (sender, e) =>
            {
                OeffneDatenuebertragung();
            };

            // Tapping the submenu label pushes the data transfer page.
            GuiFunctions.AddLabelUntermenue(AppResourcesCommon.EinstellungenEditTitel, tapGestureDatenuebertragung, views);
        }

        private void OeffneDatenuebertragung()
        {
            // The sub-page gets the same view model and configuration instances. PushAsync is not
            // awaited, so the handler returns before the navigation finishes.
            Navigation.PushAsync(new EinstellungenDatenuebertragungPage(_einstellungenViewModel, _konfig));
        }

        protected void InitGui()
        {
            // Title der Page
            Title = AppResourcesCommon.EinstellungenEditTitel;
            Style = (Style)Application.Current.Resources["pageStyle"];

            // Setzen des BindingContext der Page auf das ViewModel
            BindingContext = _einstellungenViewModel;

            // Either flag leads straight to the edit content. Otherwise the user must first pass
            // the unlock form.
            if (_einstellungenViewModel.GuiEntsperrt || _nurZugangsdaten)
            {
                InitContentEdit();
            }
            else
            {
                InitContentEntsperren();
            }
        }

        /// <summary>
        /// Builds the access-data header with a QR scan button, then three entries bound to
        /// FirmenId, Kennwort and GeraeteId. These names are plain strings, so renaming the view
        /// model properties silently breaks the bindings.
        /// </summary>
        protected void InitContentZugangsdaten(IList<View> views)
        {
            // Überschrift
            StackLayout namenLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var labelUeberschriftZugangsdaten = new Label { Text = AppResourcesCommon.EinstellungenZugangsdaten, Style = (Style)Application.Current.Resources["labelTitelStyle"], VerticalOptions = LayoutOptions.Center };
            namenLayout.Children.Add(labelUeberschriftZugangsdaten);
            // The scan button uses the page background color so that only its QR icon stands out,
            // scaled to 70 percent.
            var myBtScan = new Button
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                ImageSource = "button_qrcode.png",
                Scale = 0.7,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            myBtScan.Clicked += OnScanClicked;
            namenLayout.Children.Add(myBtScan);

            views.Add(namenLayout);

            // FirmenId
            GuiFunctions.AddEntryOhneLabel("FirmenId", Keyboard.Numeric, false, AppResourcesCommon.EinstellungenFirmenId, views);

            // Passwort
            var passwortKeyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
            // A keyboard without auto-capitalization keeps the typed password unchanged.
            GuiFunctions.AddEntryOhneLabel("Kennwort", passwortKeyboard, true, AppResourcesCommon.EinstellungenKennwort, views);

            // GeraeteId
            GuiFunctions.AddEntryOhneLabel("GeraeteId", Keyboard.Numeric, false, AppResourcesCommon.EinstellungenGeraeteId, views);
        }

        private void InitContentEntsperren()
        {
            // Stack fuer den Content erzeugen
            var stackLayout = new StackLayout();

            // Überschrift
            var labelUeberschriftEntsperren = new Label
            {
                Text = AppResourcesCommon.EinstellungenEntsperren,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };
            stackLayout.Children.Add(labelUeberschriftEntsperren);

            // Passwort
            var passwortKeyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
            // The entry binds to Entsperrwort, which the constructor reset to null. Pressing Done
            // runs the same check as the toolbar item.
            var entsperrwortEingabe = GuiFunctions.AddEntryOhneLabel("Entsperrwort", passwortKeyboard, true, AppResourcesCommon.EinstellungenEntsperrenPasswort, stackLayout.Children);
            entsperrwortEingabe.ReturnType = ReturnType.Done;
            entsperrwortEingabe.Completed += (a, c) =>
            {
                OnEntsperrenClicked();
            };

            // View
            Content = stackLayout;

            // Toolbar
            ToolbarItems.Clear();
            // The toolbar is cleared so that only the unlock item is present while the form is
            // shown.
            if (Device.RuntimePlatform == Device.UWP)
            {
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnEntsperrenClicked, ToolbarItemOrder.Default, 0));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.EinstellungenEntsperrenAnmelden, null, OnEntsperrenClicked, ToolbarItemOrder.Default, 0));
            }
        }

        private async void OnEntsperrenClicked()
        {
            // A null word fails the comparison the same way a wrong one does and leads to the hint
            // dialog. The comparison is case-sensitive and ordinal.
            if (_einstellungenViewModel.Entsperrwort == null || !_einstellungenViewModel.Entsperrwort.Equals("AppZ17"))
            {
                await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.EinstellungenEntsperrpasswortFalsch, AppResourcesCommon.ButtonOK);
            }
            else
            {
                _einstellungenViewModel.GuiEntsperrt = true;
                // GuiEntsperrt is set first, then InitContentEdit replaces both the content and
                // the toolbar on the UI thread.
                await Device.InvokeOnMainThreadAsync(InitContentEdit);
            }
        }

        protected async void OnScanClicked(object sender, EventArgs args)
        {
            // The view model's ScanCodeAsync is handed to the camera helper as the callback,
            // together with the app and the logger.
            await CameraHelper.CheckAndStartCamera(_app, _logger, _einstellungenViewModel.ScanCodeAsync);
        }

        protected async void OnSpeichernClicked()
        {
            // Saving is entirely up to the view model. This page does not react to the result, and
            // an exception here would escape the async void handler.
            await _einstellungenViewModel.SpeichernAsync();
        }
    }
}
