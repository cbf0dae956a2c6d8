/*
 * Shows the details of one time booking as fixed labels and lets the user edit its remark in an
 * editor bound to the list item's Bemerkung property. A TextChanged handler caps the remark at
 * ZeitbuchungViewModel.BemerkungMaxLaenge and shows how many characters remain. The toolbar action
 * copies the edited remark into the underlying booking, marks it as not transferred, saves it
 * through the ZeitbuchungService, raises Speichern and then leaves the page.
 */
using System;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    internal class BemerkungEditierenPage : ContentPage
    {
        /// <summary>
        /// Service used only to persist the booking when the user confirms.
        /// </summary>
        private readonly ZeitbuchungService _zbs;
        private readonly ZeitdatenListItem _zli;
        /// <summary>
        /// Remaining-characters counter; its text stays empty until the editor first raises
        /// TextChanged.
        /// </summary>
        private Label _labelVerfuegbar;

        /// <summary>
        /// Parameterless callback raised after a successful confirm, so the caller can refresh its
        /// own list.
        /// </summary>
        public delegate void OnSpeichern();

        public event OnSpeichern Speichern;

        public BemerkungEditierenPage(ZeitdatenListItem zeitdatenListItem, ZeitbuchungService zbService)
        {
            _zbs = zbService;
            _zli = zeitdatenListItem;
            InitGui(_zli);
        }

        private void InitGui(ZeitdatenListItem zli)
        {
            Style = (Style)Application.Current.Resources["pageStyle"];
            // The list item is the binding context so the editor's "Bemerkung" path writes
            // straight into it; the detail labels get plain text and do not follow later changes.
            BindingContext = zli;
            Label labOrdnerBezeichnung = CreateDataLabel(AppResources.ZeitbuchungOrdner);
            Label labOrdnerBezeichnungTb = CreateDataLabel(zli.Ordnerbezeichnung);
            Label labAuftrag = CreateDataLabel(AppResourcesCommon.LabelAuftrag);
            // A set HandauftragsId means the booking belongs to a manual order, so that order's
            // name is shown instead of the regular one.
            Label labAuftragTb = CreateDataLabel(zli.HandauftragsId.HasValue ? zli.Handauftragsbezeichnung : zli.Auftragsbezeichnung);
            Label labLeistung = CreateDataLabel(AppResources.ZeitbuchungLeistung);
            Label labLeistungTb = CreateDataLabel(zli.Leistungsbezeichnung);
            Label labStart = CreateDataLabel(AppResources.ZeitbuchungVon);
            Label labStartTb = CreateDataLabel(zli.Von);
            Label labEnde = CreateDataLabel(AppResources.ZeitbuchungBis);
            Label labEndeTb = CreateDataLabel(zli.Bis);
            _labelVerfuegbar = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 15, 0)
            };
            Label labelBemerkung = new Label
            {
                Text = AppResources.ZeitbuchungBemerkung,
                Style = (Style)Application.Current.Resources["labelTitelStyle"]
            };
            ContentView editorLayoutBemerkung = GuiFunctions.CreateEditorView("Bemerkung", Keyboard.Text, true, "");
            ((Editor)editorLayoutBemerkung.Content).TextChanged += BemerkungEditierenPage_TextChanged;
            // Columns are label, stretching value, and an auto column that holds the counter
            // beside the remark title.
            Grid rootGrid = new Grid
            {
                Style = (Style)Application.Current.Resources["pageLayoutStyle"],
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                        }
            };
            // The folder row is skipped only for null or empty names; whitespace still creates a
            // row.
            if (!string.IsNullOrEmpty(zli.Ordnerbezeichnung))
            {
                AddRowDefinition(labOrdnerBezeichnung, labOrdnerBezeichnungTb, rootGrid);
            }
            AddRowDefinition(labAuftrag, labAuftragTb, rootGrid);
            AddRowDefinition(labLeistung, labLeistungTb, rootGrid);
            AddRowDefinition(labStart, labStartTb, rootGrid);
            AddRowDefinition(labEnde, labEndeTb, rootGrid);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            rootGrid.Children.Add(labelBemerkung, 0, rootGrid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(labelBemerkung, 3);
            // The counter shares the title's row, drawn in the third column and right-aligned over
            // the spanning title.
            rootGrid.Children.Add(_labelVerfuegbar, 2, rootGrid.RowDefinitions.Count - 1);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            rootGrid.Children.Add(editorLayoutBemerkung, 0, rootGrid.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(editorLayoutBemerkung, 3);
            Content = new ScrollView
            {
                Content = rootGrid
            };
            // On UWP the action is an icon-only save button; other platforms show a text button
            // with no icon.
            if (Device.RuntimePlatform == "UWP")
            {
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnUebernehmenClicked));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonUebernehmen, null, OnUebernehmenClicked));
            }
        }

        /// <summary>
        /// Appends one auto-height row with the caption in column 0 and the value spanning columns
        /// 1 and 2.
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
            var editor = (Editor)sender;
            var text = editor.Text;
            // Assigning the shortened text raises TextChanged again, and that second pass updates
            // the counter; for example with a limit of 5, pasting "abcdefg" becomes "abcde" and
            // the counter then shows 0.
            if (text.Length > ZeitbuchungViewModel.BemerkungMaxLaenge)
            {
                editor.Text = text.Substring(0, ZeitbuchungViewModel.BemerkungMaxLaenge);
                return;
            }
            _labelVerfuegbar.Text = string.Format(AppResources.ZeichenVerfuegbar,
                ZeitbuchungViewModel.BemerkungMaxLaenge - editor.Text.Length);
        }

        private async void OnUebernehmenClicked()
        {
            // Edits land only on the list item until this copy, so leaving the page without
            // confirming leaves the stored booking unchanged.
            _zli.Zeitbuchung.Bemerkung = _zli.Bemerkung;
            // Clearing the flag makes the changed booking count as pending transfer again.
            _zli.Zeitbuchung.IstUebertragen = false;
            _zbs.SpeichereBuchung(_zli.Zeitbuchung);
            // Subscribers are notified before the page is popped, while the saved booking is
            // already stored.
            Speichern?.Invoke();
            await Navigation.PopAsync();
        }

        private static Label CreateDataLabel(string txt)
        {
            return new Label
            {
                Text = txt,
                Style = (Style)Application.Current.Resources["labelInfoStyle"]
            };
        }
    }
}
