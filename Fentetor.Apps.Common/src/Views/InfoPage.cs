/*
 * Builds the info and support page in code as a scrolling vertical stack. It holds the app name
 * and info bound from the view model, access-data text, a logfile entry, links to the privacy
 * policy and icon license pages, and device and license text. Taps either call the view model's
 * async actions or push further pages onto the navigation stack. Styles are looked up by key in
 * the application's resources, so every key used here must exist there.
 */
using System;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;

using Xamarin.Forms;

namespace Fentetor.Apps.Common.Views
{
    public class InfoPage : ContentPage
    {
        public InfoPage(IInfoViewModel infoViewModel, bool zeigeButtonEinstellungen)
        {
            _infoViewModel = infoViewModel;
            BindingContext = infoViewModel;
            Title = AppResourcesCommon.MenueInfoSupport;
            Style = (Style)Application.Current.Resources["pageStyle"];

            InitPage(zeigeButtonEinstellungen);
        }

        private readonly IInfoViewModel _infoViewModel;

        private void InitPage(bool zeigeButtonEinstellungen)
        {
            var stack = new StackLayout {Orientation = StackOrientation.Vertical};

            var labelTitel = new Label {Style = (Style)Application.Current.Resources["labelTitelStyle"]};
            // Binds by property-path string, so renaming AppName in the view model is not caught
            // at compile time; the same holds for AppInfo.
            labelTitel.SetBinding(Label.TextProperty, "AppName");
            stack.Children.Add(labelTitel);

            // Info als Label
            var labelInfo = new Label { Style = (Style)Application.Current.Resources["labelInfoStyle"] };
            labelInfo.SetBinding(Label.TextProperty, "AppInfo");
            // A tap on the version info opens the developer functions.
            labelInfo.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await _infoViewModel.EntwicklerfunktionenAsync()) });
            stack.Children.Add(labelInfo);

            // Zugangsdaten
            GuiFunctions.AddInfoMitTitel(AppResourcesCommon.InfoZugangsdaten, "Zugangsdaten", stack.Children);

            // Logfiles
            var tapLogfiles = new TapGestureRecognizer();
            // The async lambda becomes a void-returning event handler, so exceptions from sending
            // logfiles are not observed here.
            tapLogfiles.Tapped += async (sender, e) => { await _infoViewModel.SendeLogfilesAsync(); };
            GuiFunctions.AddLabelUntermenue(AppResourcesCommon.InfoButtonLogfiles, tapLogfiles, stack.Children);

            // Datenschutzerklärung
            var tapDatenschutz = new TapGestureRecognizer();
            tapDatenschutz.Tapped += async (sender, e) => { await Navigation.PushAsync(new DatenschutzerklaerungPage()); };
            GuiFunctions.AddLabelUntermenue(AppResourcesCommon.InfoButtonDatenschutz, tapDatenschutz, stack.Children);

            // The settings button is added only when the caller asks for it.
            if (zeigeButtonEinstellungen)
            {
                var buttonEinstellungen = new Button
                {
                    Text = AppResourcesCommon.InfoButtonEinstellungen,
                    Style = (Style)Application.Current.Resources["buttonStyle"]
                };
                stack.Children.Add(buttonEinstellungen);
            }

            GuiFunctions.AddInfoMitTitel(AppResourcesCommon.InfoGeraet, "InfoGeraet", stack.Children);
            GuiFunctions.AddInfoMitTitel(AppResourcesCommon.InfoLizenzen, "InfoLizenz", stack.Children);

            var tapMaterialDesignLicense = new TapGestureRecognizer();

            tapMaterialDesignLicense.Tapped += async (sender, e) => { await Navigation.PushAsync(new MaterialDesignLicensePage()); };
            GuiFunctions.AddLabelUntermenue("Lizenz Material Design Icons", tapMaterialDesignLicense, stack.Children);

            // The ScrollView keeps the lower entries reachable on small screens.
            var scroll =new ScrollView()
            {
                Content = stack
            };

            Content = scroll;
        }
    }
}
