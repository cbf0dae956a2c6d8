/*
 * Provides a XAML markup extension that looks up text by resource key, and a page, built in code,
 * for creating or viewing an overnight-stay booking. The page binds its controls to the view
 * model's Selection and keeps copies of its four editable values from construction, so the back
 * button can detect edits and undo them. Saving asks for confirmation when the end date is more
 * than seven days after the start, then calls Speichern and either closes the page or shows an
 * alert. When anlegen is false, the inputs are disabled and the save button is hidden.
 */
using System;
using Fentetor.Apps.Common;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Helper;
using Xamarin.Forms;
using Fentetor.Apps.Common.Resources;
using NodaTime;
using System.Linq;
using Fentetor.App2.Interfaces;
using Fentetor.Apps.Common.Views;
using Fentetor.App2.Resources;
using System.Reflection;
using System.Globalization;
using System.Resources;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{

    /// <summary>
    /// ContentProperty("Text") lets XAML supply the key without naming the Text property.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <summary>
        /// Stays null on platforms other than iOS and Android; ResourceManager.GetString then uses
        /// the current UI culture.
        /// </summary>
        readonly CultureInfo _ci;
        /// <summary>
        /// Base names of the embedded resources; they must match the resource files' namespace and
        /// file name, or no lookup finds anything.
        /// </summary>
        const string ResourceId = "Fentetor.App2.Resources.AppResources";
        const string CommonResourceId = "Fentetor.Apps.Common.Resources.AppResourcesCommon";

        public TranslateExtension()
        {
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                // Each instance created from XAML repeats this DependencyService lookup of the
                // platform culture.
                _ci = DependencyService.Get<Apps.Common.Interfaces.ILocalize>().GetCurrentCultureInfo();
            }
        }

        public string Text { get; set; }

        /// <summary>
        /// Lookup order is app resources, then common resources, then the key itself; a null Text
        /// yields an empty string. Example: a key found only in the common resources passes the
        /// first lookup as null and is taken from the second.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            // A new ResourceManager is created on every call; GetString returns null when the key
            // is absent.
            var translation = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly)
                .GetString(Text, _ci);

            if (translation == null)
            {
                // The common resources live in the assembly of AppResourcesCommon, so that
                // assembly is passed instead of this one.
                translation = new ResourceManager(CommonResourceId, typeof(AppResourcesCommon).GetTypeInfo().Assembly)
                    .GetString(Text, _ci);
            }

            // HACK: returns the key, which GETS DISPLAYED TO THE USER
            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }
    }

    public class UebernachtungEditPage : FentetorContentPage
    {
        /// <summary>
        /// Days allowed between start and end before saving asks for confirmation.
        /// </summary>
        private const int AnzhalTage = 7;

        private readonly UebernachtungsbuchungViewModel _ubvm;

        private readonly App _app;

        /// <summary>
        /// Values of Selection taken at construction; AenderungenVorhanden compares against them
        /// and AenderungenZuruecksetzen writes them back.
        /// </summary>
        private readonly LocalDate _defaultDate;
        private readonly LocalDate _defaultDatumBis;
        private readonly int _defaultArtIndex;
        private readonly string _defaultBemerkung;
        private readonly bool _anlegen;

        public UebernachtungEditPage(UebernachtungsbuchungViewModel ubvm, App app, bool anlegen)
        {
            _ubvm = ubvm;
            _app = app;

            // Read before the bindings exist, so later edits through the controls change Selection
            // but not these copies.
            _defaultDate = _ubvm.Selection.DatumVon;
            _defaultDatumBis = _ubvm.Selection.DatumBis;
            _defaultArtIndex = _ubvm.Selection.UebernachtungsartIndex;
            _defaultBemerkung = _ubvm.Selection.Bemerkung;

            _anlegen = anlegen;

            // Controls bind by property name to Selection, so every edit lands directly in the
            // view model's object.
            BindingContext = _ubvm.Selection;

            InitGui();
        }

        private void InitGui()
        {
            Title = AppResources.UebernachtungBuchen;
            // Each control gets a new Auto row appended and is placed at Count - 1, so the order
            // of these Add calls sets the vertical order.
            var grid = new Grid
                {
                    Style = (Application.Current.Resources["pageLayoutStyle"] as Style)
                };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var labelNachname = GuiFunctions.CreateLabelTitel(AppResources.LabelDatum);
            var pickerDatumVon = GuiFunctions.CreateDatePicker(nameof(UebernachtungsbuchungListItem.DatumVon), true);
            pickerDatumVon.IsEnabled = _anlegen;
            var pickerDatumBis = GuiFunctions.CreateDatePicker(nameof(UebernachtungsbuchungListItem.DatumBis), true);
            pickerDatumBis.IsEnabled = _anlegen;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(labelNachname, 0, grid.RowDefinitions.Count - 1);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(pickerDatumVon, 0, grid.RowDefinitions.Count - 1);
            grid.Children.Add(pickerDatumBis, 1, grid.RowDefinitions.Count - 1);

            var labelUA = GuiFunctions.CreateLabelTitel(AppResources.LabelUebernachtungsart);
            // The picker's selected index is bound to UebernachtungsartIndex, so positions in
            // ArtList must line up with the index values.
            var pickerUebernachtungsart = GuiFunctions.CreatePickerIndexView(_ubvm.ArtList.Select(ua => ua.Bezeichnung).ToList(), nameof(UebernachtungsbuchungListItem.UebernachtungsartIndex), true, null, out _);

            // In both modes the type label and picker are hidden when only one type exists;
            // viewing also disables the picker.
            if (_anlegen)
            {
                pickerUebernachtungsart.IsVisible = !_ubvm.NurEineArt;
                labelUA.IsVisible = !_ubvm.NurEineArt;
            }
            else
            {
                pickerUebernachtungsart.IsEnabled = false;
                pickerUebernachtungsart.IsVisible = !_ubvm.NurEineArt;
                labelUA.IsVisible = !_ubvm.NurEineArt;


            }

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(labelUA, 0, grid.RowDefinitions.Count - 1);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(pickerUebernachtungsart, 0, grid.RowDefinitions.Count - 1);
            // Spans both columns so the picker uses the full width.
            Grid.SetColumnSpan(pickerUebernachtungsart, 2);

            var labelVorname = GuiFunctions.CreateLabelTitel(AppResources.LabelBemerkung);
            var entryBemerkung = GuiFunctions.CreateEntryView(nameof(UebernachtungsbuchungListItem.Bemerkung), Keyboard.Text, true, false, null, null, out _);
            entryBemerkung.IsEnabled = _anlegen;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(labelVorname, 0, grid.RowDefinitions.Count - 1);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(entryBemerkung, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(entryBemerkung, 2);

            // Hidden when not creating, leaving the read-only page with no way to save.
            var buttonSpeichern = new Button
            {
                Text = AppResources.ZeitbuchungBuchen,
                Style = (Application.Current.Resources["buttonStyle"] as Style),
                IsVisible = _anlegen
            };
            buttonSpeichern.Clicked += OnButtonSpeichernClicked;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(buttonSpeichern, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(buttonSpeichern, 2);

            Content = new ScrollView
            {
                Content = grid,
                Style = (Application.Current.Resources["pageStyle"] as Style)
            };
        }

        private async void OnButtonSpeichernClicked(object sender, EventArgs args)
        {
            var weiter = true;
            // Example: start day 1 plus 7 is day 8; an end of day 9 is later, so the prompt
            // appears, while an end of day 8 saves without asking.
            if (_ubvm.Selection.DatumVon.PlusDays(AnzhalTage) < _ubvm.Selection.DatumBis)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                weiter = await DisplayAlert(AppResourcesCommon.PopupHinweis,
                    string.Format(AppResources.BuchungMehrAlsXTage, AnzhalTage.ToString()), AppResourcesCommon.ButtonJa,
                    AppResourcesCommon.ButtonNein);
#pragma warning restore CS0618 // Type or member is obsolete
            }
            if (weiter)
            {
                // Speichern reports success through the out flag; on failure the page stays open
                // with the edits intact and an alert is shown.
                _ubvm.Speichern(out var gespeichert);
                if (gespeichert)
                {
                    await Navigation.PopAsync();
                }
                else
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.UngueltigeUebernachtungsdatum);
                }
            }
        }

        /// <summary>
        /// Any changed field, including the end date, counts as an unsaved change.
        /// </summary>
        private bool AenderungenVorhanden()
        {
            // The Bemerkung comparison is string value equality, so null versus an empty string
            // counts as a change.
            return _ubvm.Selection.DatumVon != _defaultDate
                   || _ubvm.Selection.DatumBis != _defaultDatumBis
                   || _ubvm.Selection.UebernachtungsartIndex != _defaultArtIndex
                   || _ubvm.Selection.Bemerkung != _defaultBemerkung;
        }

        private void AenderungenZuruecksetzen()
        {
            // Selection is the view model's shared object, so this restore keeps discarded edits
            // from staying there after the page closes.
            _ubvm.Selection.DatumVon = _defaultDate;
            _ubvm.Selection.DatumBis = _defaultDatumBis;
            _ubvm.Selection.UebernachtungsartIndex = _defaultArtIndex;
            _ubvm.Selection.Bemerkung = _defaultBemerkung;
        }

        public override bool OnNavigationBackButtonPressed()
        {
            // Returns true at once, before the dialog is answered; the decision and PopAsync run
            // later on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var weiter = true;
                if (AenderungenVorhanden())
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    weiter = await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.AenderungenVerwerfen,
                        AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);
#pragma warning restore CS0618 // Type or member is obsolete
                }
                if (weiter)
                {
                    // Runs even when nothing changed, which simply writes back the same values
                    // before leaving.
                    AenderungenZuruecksetzen();
                    await Navigation.PopAsync();
                }
            });
            return true;
        }
    }
}
