/*
 * Checks whether sync credentials are configured and builds settings rows in which a label sits
 * beside a switch bound to a key. The rows go into a caller's view list.
 */
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Resources;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Helper
{
    public abstract class EinstellungenHelper
    {
        /// <summary>
        /// Prüft, ob Zugangsdaten für die Synchronisation auf dem Mobilen Gerät hinterlegt sind.
        /// </summary>
        /// <returns></returns>
        public static bool HatZugangsdaten(Konfig konfig)
        {
            // True only when the company id and the device id are both nonzero and the password is
            // neither null nor empty.
            return (
                konfig.Get<int>(Konfig.FirmenId) != 0 &&
                konfig.Get<int>(Konfig.GeraeteId) != 0 &&
                !String.IsNullOrEmpty(konfig.Get<string>(Konfig.Kennwort))
            );
        }

        /// <summary>
        /// Appends exactly one horizontal row to views, so the caller decides the position by
        /// calling in the order rows should appear.
        /// </summary>
        public static void AddEinstellungBool(string text, string bindingKey, IList<View> views)
        {
            var sl = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = FentetorStyle.FarbeHintergrundLabel,
                Padding = new Thickness(FentetorStyle.AbstandGlobalLinks, FentetorStyle.RandLabelDatenOben, FentetorStyle.AbstandGlobalRechts, FentetorStyle.RandLabelDatenUnten)
            };

            // StartAndExpand lets the label take the free width, which pushes the End-aligned
            // switch to the right edge.
            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Application.Current.Resources["labelDatenOhneRandStyle"],
            };

            var switchControl = new Switch { HorizontalOptions = LayoutOptions.End };
            // The binding has only a path and no source, so it resolves against the BindingContext
            // the row inherits once it is placed in a page.
            switchControl.SetBinding(Switch.IsToggledProperty, bindingKey);

            // The horizontal stack lays out children in the order they are added, so the label
            // comes first and the switch second.
            sl.Children.Add(label);
            sl.Children.Add(switchControl);
            views.Add(sl);
        }
    }
}
