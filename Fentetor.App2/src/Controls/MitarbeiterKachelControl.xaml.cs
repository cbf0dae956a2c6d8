/*
 * Tapping the tile toggles the bound view model's selection when changes are allowed, and
 * otherwise shows a toast message.
 */
using System;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MitarbeiterKachelControl : ContentView
    {
        public MitarbeiterKachelControl()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Throws if BindingContext is not a MitarbeiterKachelViewModel.
            var viewModel = (MitarbeiterKachelViewModel)BindingContext;
            if (viewModel.AuswahlAenderbar)
            {
                viewModel.Ausgewaehlt = !viewModel.Ausgewaehlt;
                if (viewModel.Ausgewaehlt)
                {
                    // Runs only when the tile turns selected; deselecting sends no notification.
                    viewModel.MitarbeiterAuswahlGeaendert();
                }
            }
            else
            {
                // No toast appears when no IPopupHandler is registered.
                DependencyService.Get<IPopupHandler>()?.ShowActionToast(AppResources.KolonneMitarbeiterEingestempelt);
            }
        }
    }
}
