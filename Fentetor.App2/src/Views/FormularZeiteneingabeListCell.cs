/*
 * Builds the grid for either the header row or one data row of a list, from a column configuration
 * shared by all cells. Each configured column gets a 3-star grid column holding a label. In the
 * header the label shows the column title; in a data row it shows a value bound through
 * `konfig.Binding`. Two 1-star columns follow: data rows fill them with a delete button and a
 * move-up button, and the header leaves them empty. Both static properties must be set before
 * `CreateTemplate` is called.
 */
using System.Collections.Generic;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Helper;
using Fentetor.Utils.Extensions;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    internal class FormularZeiteneingabeListCell : ViewCell
    {
        /// <summary>
        /// Static, so every cell and the header share one configuration; if it is null, the foreach
        /// in `CreateTemplate` throws.
        /// </summary>
        public static IEnumerable<SpaltenKonfigItem> SpaltenKonfig { get; set; }
        /// <summary>
        /// Supplies the delete and move commands for data rows, so it must be set before data rows
        /// are created.
        /// </summary>
        public static FormularZeiteneingabeViewModel TabellenViewModel { get; set; }

        public View CreateTemplate(bool header, object bindingSource = null)
        {
            var grid = new Grid
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 5),
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // With three configured columns the widths are 3*,3*,3*,1*,1*, so each data column
            // takes 3/11 of the row width.
            foreach (SpaltenKonfigItem konfig in SpaltenKonfig)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                var label = new Label
                {
                    BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                    TextColor = FentetorStyle.FarbeListeDetail,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                if (header)
                {
                    label.Text = konfig.Label;
                }
                else
                {
                    label.SetBinding(Label.TextProperty, new Binding(konfig.Binding, converter: new FentetorApp2ValueConverter()));
                }

                // Using `Children.Count` as the column index works because each iteration adds
                // exactly one child, so label i lands in column i.
                Grid.SetColumn(label, grid.Children.Count);
                grid.Children.Add(label);
            }

            // These columns are added for the header too, keeping header titles aligned with the
            // data columns.
            grid.ColumnDefinitions.AddRange(new List<ColumnDefinition>
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            });

            if (!header)
            {
                var buttonloeschen = new EnhancedButton
                {
                    BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    ImageSource = "button_muelleimer",
                    Scale = 0.7,
                };
                // The "." path binds the parameter to the source object itself. With
                // `bindingSource` null, the binding uses the button's inherited BindingContext
                // instead.
                buttonloeschen.SetBinding(Button.CommandParameterProperty, new Binding(".", source: bindingSource));
                // Every row binds to the same view model command and passes its own item as the
                // parameter.
                buttonloeschen.SetBinding(Button.CommandProperty, new Binding(nameof(FormularZeiteneingabeViewModel.LoeschenCommand), source: TabellenViewModel));
                // After n labels, the delete button lands in column n and the move-up button in
                // column n+1.
                Grid.SetColumn(buttonloeschen, grid.Children.Count);
                grid.Children.Add(buttonloeschen);

                var buttonverschieben = new EnhancedButton
                {
                    BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    ImageSource = "button_pfeil_hoch",
                    Scale = 0.7,
                };
                buttonverschieben.SetBinding(Button.CommandParameterProperty, new Binding(".", source: bindingSource));
                buttonverschieben.SetBinding(Button.CommandProperty, new Binding(nameof(FormularZeiteneingabeViewModel.VerschiebenCommand), source: TabellenViewModel));
                Grid.SetColumn(buttonverschieben, grid.Children.Count);
                grid.Children.Add(buttonverschieben);
            }

            return grid;
        }
    }
}
