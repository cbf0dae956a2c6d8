/*
 * Builds the edit page for the vacation request that the view model holds as
 * BearbeiteterUrlaubsantrag. The constructor binds the page to that request. InitGui then fills a
 * two-column grid through small helpers. Each helper appends a row definition and places its view
 * in the newest row, so the order of the calls fixes the order on screen. Whether the request can
 * still be edited decides two things: whether the inputs are enabled, and whether a save button or
 * a cancel button appears. The buttons and the hardware back button all act on the view model
 * first and then pop the page off the navigation stack.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Xamarin.Forms;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Logging;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;

namespace Fentetor.App2.Views
{
    public class UrlaubEditPage : Fentetor.Apps.Common.Views.FentetorContentPage
    {
        private readonly UrlaubViewModel _urlaubViewModel;
        private readonly Logger _logger;

        public UrlaubEditPage(UrlaubViewModel urlaubViewModel, Logger logger)
        {
            _urlaubViewModel = urlaubViewModel;
            _logger = logger;

            // The controls built in InitGui bind by property names of UrlaubsantragGuiItem and
            // inherit this context. So the view model must already hold the request to edit when
            // this page is constructed.
            BindingContext = _urlaubViewModel.BearbeiteterUrlaubsantrag;

            InitGui();

            // The handler's body is empty, so property changes on the view model leave this page
            // as it is.
            _urlaubViewModel.PropertyChanged += HandlePropertyChanged;
        }

        private void InitGui()
        {
            Grid grid = new Grid
            {
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["pageLayoutStyle"]
            };

            // 2 Spalten
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Equal star widths give each column half the page. The label and date picker pairs
            // use one column each, and every other row spans both columns.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Computed once and passed as a plain bool to the two date pickers, the day-option
            // picker and the two applicant editors.
            bool istBearbeitbar = _urlaubViewModel.BearbeiteterUrlaubsantrag.IstBearbeitenMoeglich();

            Label labelVon = CreateLabel(AppResources.UrlaubsantragVon);
            Label labelBis = CreateLabel(AppResources.UrlaubsantragBis);
            ContentView dpVon = GuiFunctions.CreateDatePicker(nameof(UrlaubsantragGuiItem.VonDate), istBearbeitbar);
            ContentView dpBis = GuiFunctions.CreateDatePicker(nameof(UrlaubsantragGuiItem.BisDate), istBearbeitbar);
            // The labels go in one row and the pickers in the next. With the grid still empty, the
            // labels land in row 0 and the date pickers in row 1, each pair split over the two
            // columns.
            AddRowTwoItems(labelVon, labelBis, grid);
            AddRowTwoItems(dpVon, dpBis, grid);

            // Option ganzer / halber Tag
            AddRowForPicker(new object[]
                {
                AppResources.UrlaubsantragGanzerTag,
                AppResources.UrlaubsantragHalberTag
            },
            nameof(UrlaubsantragGuiItem.TagesbewertungIndex),
            istBearbeitbar,
            grid);

            // Bemerkung Antragsteller
            AddRowsForEditor(
                AppResources.UrlaubsantragBemerkungAntragsteller,
                nameof(UrlaubsantragGuiItem.BemerkungAntragsteller),
                istBearbeitbar,
                grid);

            // Vertretung
            AddRowsForEditor(
                AppResources.UrlaubsantragVertretung,
                nameof(UrlaubsantragGuiItem.Vertretung),
                istBearbeitbar,
                grid);

            // Genehmiger
            if (_urlaubViewModel.BearbeiteterUrlaubsantrag.HatGenehmiger)
            {
                // The approver's name gets a row only when the request has an approver, and that
                // row is always read-only.
                AddRowsForEditor(
                    AppResources.UrlaubsantragGenehmiger,
                    nameof(UrlaubsantragGuiItem.GenehmigerVollerName),
                    false, // Nicht editierbar
                    grid);
            }

            // Bemerkung Genehmiger
            if (_urlaubViewModel.BearbeiteterUrlaubsantrag.HatBemerkungGenehmiger)
            {
                // The approver's remark gets a row only when one exists, and it is read-only like
                // the approver's name.
                AddRowsForEditor(
                    AppResources.UrlaubsantragBemerkungGenehmiger,
                    nameof(UrlaubsantragGuiItem.BemerkungGenehmiger),
                    false, // Nicht editierbar
                    grid);
            }

            // Editing takes precedence over cancelling. An editable request gets the save/submit
            // button and the "new" title; otherwise a cancellable one gets the cancel button and
            // the plain title. If neither applies, no button is added and Title is left unset.
            if (_urlaubViewModel.BearbeiteterUrlaubsantrag.IstBearbeitenMoeglich())
            {
                // Button Speichern / Abschicken
                AddRowForButton(AppResources.UrlaubsantragButtonSpeichernAbschicken, OnButtonSpeichernAbschickenClicked, grid);
                Title = AppResources.UrlaubsantragNeu;
            }
            else if (_urlaubViewModel.BearbeiteterUrlaubsantrag.IstStornierenMoeglich())
            {
                // Button Stornieren
                AddRowForButton(AppResources.UrlaubsantragButtonStornieren, OnButtonStornierenClicked, grid);
                Title = AppResources.Urlaubsantrag;
            }


            // The grid grows by one or two rows per field, so wrapping it in a ScrollView lets it
            // exceed the screen height.
            ScrollView sv = new ScrollView
            {
                Content = grid
            };

            Content = sv;
            Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["pageStyle"];
        }

        private static Label CreateLabel(string txt)
        {
            Label label = new Label
            {
                Text = txt,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["labelTitelStyle"]
            };

            return label;
        }



        /// <summary>
        /// Appends one auto-height row, then puts view1 in column 0 and view2 in column 1 of it.
        /// Count - 1 is the index of the row just added.
        /// </summary>
        private static void AddRowTwoItems(View view1, View view2, Grid grid)
        {
            // neue Zeile
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            // Inhalt hinzufügen
            grid.Children.Add(view1, 0, grid.RowDefinitions.Count - 1);
            grid.Children.Add(view2, 1, grid.RowDefinitions.Count - 1);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        public static void AddRowForPicker(System.Collections.IList items, string bindingKey, bool isEnabled, Grid grid)
        {
            Picker picker;

            // The picker handed back through out is not used further. Only the wrapping view is
            // placed, in a new row spanning both columns.
            View pickerView = GuiFunctions.CreatePickerIndexView(items, bindingKey, isEnabled, null, out picker);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.Children.Add(pickerView, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(pickerView, 2);
        }

        /// <summary>
        /// Adds two rows: the title label, and below it the text editor, both spanning both
        /// columns. For example, if rows 0 to 2 already exist, the label goes to row 3 and the
        /// editor to row 4.
        /// </summary>
        private static void AddRowsForEditor(string textTitel, string bindingKeyEntry, bool isEnabled, Grid grid)
        {
            // Label
            Label label = new Label
            {
                Text = textTitel,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["labelTitelStyle"]
            };

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(label, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(label, 2);

            // Editor
            ContentView editorView = GuiFunctions.CreateEditorView(bindingKeyEntry, Keyboard.Text, isEnabled);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.Children.Add(editorView, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(editorView, 2);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        private static void AddRowForButton(string textButton, EventHandler buttonClickedHandler, Grid grid)
        {
            Button button = new Button
            {
                Text = textButton,
                Style = (Style)Xamarin.Forms.Application.Current.Resources["buttonStyle"]
            };

            // Each call creates a new button with the given handler and puts it in its own
            // full-width row below everything added so far.
            button.Clicked += buttonClickedHandler;

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.Children.Add(button, 0, grid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(button, 2);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Saves or updates through the view model and then returns to the previous page, without
        /// asking for confirmation.
        /// </summary>
        private async void OnButtonSpeichernAbschickenClicked(object sender, EventArgs args)
        {
            // Aufräumen und speichern
            _urlaubViewModel.UrlaubsantragSpeichernOderAendern();
            await Navigation.PopAsync();
        }

        private async void OnButtonStornierenClicked(object sender, EventArgs args)
        {
            // Asks yes or no first. Only a yes cancels the request and pops the page; a no leaves
            // the page open with nothing changed.
            bool answer = await DisplayAlert(AppResources.PopupUrlaubsantragStornieren, AppResources.UrlaubsantragStornieren, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);

            if (answer)
            {
                _urlaubViewModel.UrlaubsantragStornieren();
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// This override has to answer synchronously, so the dialog runs later on the main thread
        /// while true is returned at once to block the default back navigation. The queued code
        /// then pops the page itself.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool OnNavigationBackButtonPressed()
        {
            // Zurückdrücken des nativen Androidbutton

            Device.BeginInvokeOnMainThread(async () =>
            {
                bool doBack = true;

                // Only unsaved changes bring up the discard question, and answering no keeps the
                // page and its edits. An unchanged request leaves right away.
                if (_urlaubViewModel.BearbeiteterUrlaubsantrag.IsChanged)
                {
                    doBack = await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResources.AenderungenVerwerfen, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);
                }

                if (doBack)
                {
                    await Navigation.PopAsync();
                }
            });

            // Return true to stop the default back button behaviour
            return true;
        }
    }
}
