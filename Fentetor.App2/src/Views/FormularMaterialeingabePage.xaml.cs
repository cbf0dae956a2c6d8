/*
 * Xamarin.Forms modal page for material entry that binds to its view model and hides toolbar
 * buttons the model disables. The back button runs the model's finish command, and the page then
 * either closes or shows the reported error.
 */
using System;
using Fentetor.Apps.Common;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public partial class FormularMaterialeingabePage : ContentPage
    {
        private readonly FormularMaterialeingabeViewModel _materialeingabeViewModel;

        public FormularMaterialeingabePage(FormularMaterialeingabeViewModel materialeingabeViewModel)
        {
            _materialeingabeViewModel = materialeingabeViewModel;

            // Gives the view model this page's navigation so its commands can navigate.
            _materialeingabeViewModel.Navigation = Navigation;
            BindingContext = _materialeingabeViewModel;
            InitializeComponent();

            // Toolbar items exist only after InitializeComponent, so removal must follow it.
            if (!_materialeingabeViewModel.ScanActive)
            {
                ToolbarItems.Remove(ScanButton);
            }

            if (!_materialeingabeViewModel.HatMaterialerfassung)
            {
                ToolbarItems.Remove(MaterialUbernahmeButton);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true cancels default back navigation and leaves closing to the finish
            // flow.
            _materialeingabeViewModel.FertigCommand.Execute(null);

            return true;
        }

        internal void OnEingabeChecked(string fehler)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // An empty string means the check passed and the modal closes; any other text is
                // shown and the page stays open.
                if (fehler == "")
                {
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await DisplayAlert(Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupHinweis, fehler, Fentetor.Apps.Common.Resources.AppResourcesCommon.PopupButtonOK);
                }
            });
        }
    }
}
