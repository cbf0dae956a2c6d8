/*
 * Builds a modal page of user settings in code. Each section is added only when its features are
 * enabled in AppKonfig, and each switch binds by property name to the EinstellungenViewModel set
 * as binding context. The toolbar save button runs the view model's SpeichernCommand.
 */
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;

namespace Fentetor.App2.ModalPages
{
    /// <summary>
    /// Page mit den Einstellungen, die der Benutzer selbst setzt (Formulare, Terminliste).
    /// </summary>
    public class BenutzereinstellungenPage : ContentPage
    {
        /// <summary>
        /// Both arguments are dereferenced without a check, so neither may be null; every style key
        /// looked up below must exist in the application resources, or the lookup throws.
        /// </summary>
        public BenutzereinstellungenPage(EinstellungenViewModel einstellungenViewModel, AppKonfig konfig)
        {
            Title = AppResourcesCommon.BenutzereinstellungenTitel;
            Style = (Style)Application.Current.Resources["pageStyle"];
            // Stored values are reloaded before the switches bind, as on the system settings page.
            einstellungenViewModel.DatenNeuLaden();
            BindingContext = einstellungenViewModel;

            var stackLayout = new StackLayout();

            // Zeitdaten in Formulare übernehmen
            if (konfig.Get<bool>(AppKonfig.FeatureFormular) && konfig.Get<bool>(AppKonfig.FormularerfassungAktiv))
            {
                stackLayout.Children.Add(new Label { Text = AppResources.ZeitdatenUebernahmeFormularTitel, Style = (Style)Application.Current.Resources["labelTitelStyle"] });
                // This section needs both the form feature and active form capture; binding
                // through nameof keeps the path in step if the property is renamed.
                EinstellungenHelper.AddEinstellungBool(AppResources.ZeitdatenUebernahmeFormularEinstellung, nameof(EinstellungenViewModel.BenutzerFormularPausenmeldung), stackLayout.Children);
            }

            // Terminliste
            if (konfig.Get<bool>(AppKonfig.FeatureTermin))
            {
                stackLayout.Children.Add(new Label { Text = AppResources.MenueTerminliste, Style = (Style)Application.Current.Resources["labelTitelStyle"] });
                // With both sections disabled, the page holds only an empty scroll view and the
                // save button.
                EinstellungenHelper.AddEinstellungBool(AppResources.TageOhneTermineUeberspringenEinstellung, nameof(EinstellungenViewModel.TageOhneTermineUeberspringen), stackLayout.Children);
            }

            Content = new ScrollView { Content = stackLayout, Style = (Style)Application.Current.Resources["pageLayoutStyle"] };

            ToolbarItems.Add(new ToolbarItem { Text = AppResourcesCommon.ButtonSpeichern, Command = einstellungenViewModel.SpeichernCommand });
        }
    }
}
