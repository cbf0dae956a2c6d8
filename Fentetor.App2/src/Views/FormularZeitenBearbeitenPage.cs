/*
 * Builds an edit form for one row, `_viewModel.Zeile`, with its fields taken from the view model's
 * column configuration. Each entry's Name picks the kind of control, and its Binding path ties
 * that control to the row, which is the page's binding context. The Mitarbeiter field opens a
 * selection page bound to the same row object. The confirm command closes the page only when
 * `OnUebernehmen` returns true, while the discard command closes it unconditionally.
 */
using System;
using System.Windows.Input;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Helper;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class FormularZeitenBearbeitenPage : ContentPage
    {
        private readonly FormularZeitenBearbeitenViewModel _viewModel;

        public ICommand UebernehmenCommand { get; }
        public ICommand VerwerfenCommand { get; }

        public FormularZeitenBearbeitenPage(FormularZeitenBearbeitenViewModel viewModel)
        {
            _viewModel = viewModel;
            // The binding context is the row, not the view model, so every `konfig.Binding` path
            // resolves against the row's properties.
            BindingContext = _viewModel.Zeile;
            UebernehmenCommand = new Command(OnUebernehmenCommand);
            VerwerfenCommand = new Command(OnVerwerfenCommand);
            // This must run after both commands are assigned, because the buttons read
            // `UebernehmenCommand` and `VerwerfenCommand` when they are built and would get null
            // otherwise.
            Initgui();
        }

        private void Initgui()
        {
            var container = new StackLayout
            {
                WidthRequest = 500,
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            // Controls appear in configuration order, and a Name matching no case adds nothing for
            // that entry.
            foreach (SpaltenKonfigItem konfig in _viewModel.SpaltenKonfig)
            {
                switch (konfig.Name)
                {
                    case "Datum":

                        GuiFunctions.AddDatePickerMitLabel(konfig.Label, konfig.Binding, container.Children);
                        break;

                    case "Mitarbeiter":

                        var tgr = new TapGestureRecognizer();
                        tgr.Tapped += MitarbeiterAuswahlTapped;
                        // The binding path here is the fixed string "Mitarbeiter" rather than
                        // `konfig.Binding`, and a tap navigates away instead of editing inline.
                        GuiFunctions.AddLabelDatenMitTitel(konfig.Label, "Mitarbeiter", tgr, container.Children, new FentetorApp2ValueConverter());
                        break;

                    case "Text1":
                    case "Text2":
                    case "Text3":
                    case "Text4":
                    case "Text5":

                        // All five text columns share the same plain text entry with the text
                        // keyboard.
                        GuiFunctions.AddEntryMitLabel(konfig.Label, konfig.Binding, Keyboard.Text, false, "", null, container.Children);
                        break;

                    case "Zahl1":
                    case "Zahl2":
                    case "Zahl3":

                        // The Zahl columns go through `DecimalSeperatorConverter` between the row
                        // value and the entry text.
                        GuiFunctions.AddNumericEntryMitLabel(konfig.Label, konfig.Binding, true, false, "", new DecimalSeperatorConverter(), container.Children);
                        break;

                    case "Check1":
                    case "Check2":

                        // `JaNeinString2BoolConverter` sits between the row value and the checkbox
                        // state.
                        GuiFunctions.AddCheckboxMitTitel(konfig.Label, konfig.Binding, false, new JaNeinString2BoolConverter(), container.Children);
                        break;

                    case "Von":

                        // Von, Bis, Pause and Dauer all get the same time picker with format
                        // HH:mm, so a value shows as, for example, 07:30.
                        GuiFunctions.AddTimePickerMitRandMitLabel(konfig.Label, konfig.Binding, "HH:mm", container.Children);
                        break;

                    case "Bis":

                        GuiFunctions.AddTimePickerMitRandMitLabel(konfig.Label, konfig.Binding, "HH:mm", container.Children);
                        break;

                    case "Pause":

                        GuiFunctions.AddTimePickerMitRandMitLabel(konfig.Label, konfig.Binding, "HH:mm", container.Children);
                        break;

                    case "Dauer":

                        GuiFunctions.AddTimePickerMitRandMitLabel(konfig.Label, konfig.Binding, "HH:mm", container.Children);
                        break;

                    case "PosNr":

                        // PosNr uses an ordinary entry with a numeric keyboard and no converter,
                        // unlike the Zahl columns.
                        GuiFunctions.AddEntryMitLabel(konfig.Label, konfig.Binding, Keyboard.Numeric, false, "", null, container.Children);
                        break;
                }
            }

            var buttonOk = new EnhancedButton
            {
                Command = UebernehmenCommand,
                Style = (Style)Application.Current.Resources["buttonStyle"],
                ImageSource = "check",
                Text = "Übernehmen"
            };

            var buttonClose = new EnhancedButton
            {
                Command = VerwerfenCommand,
                Style = (Style)Application.Current.Resources["buttonStyle"],
                ImageSource = "close",
                Text = "Verwerfen"
            };

            var stackButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Discard is added first, so it sits left of the confirm button.
            stackButtons.Children.Add(buttonClose);
            stackButtons.Children.Add(buttonOk);

            container.Children.Add(stackButtons);
            // The ScrollView keeps long configurations reachable when they exceed the screen
            // height.
            Content = new ScrollView { Content = container };
        }

        private async void MitarbeiterAuswahlTapped(object sender, EventArgs e)
        {
            // The selection page gets the same row object as its binding context, so anything it
            // sets through that context lands in the row this page shows.
            await Navigation.PushAsync(new MitarbeiterAuswahlPage
            {
                BindingContext = _viewModel.Zeile
            }, false);
        }

        private void OnUebernehmenCommand()
        {
            // When `OnUebernehmen` returns false the page stays open; the `PopAsync` task is not
            // awaited.
            if (_viewModel.OnUebernehmen())
                Navigation.PopAsync();
        }

        private void OnVerwerfenCommand()
        {
            // Leaves without calling the view model at all.
            Navigation.PopAsync();
        }
    }
}
