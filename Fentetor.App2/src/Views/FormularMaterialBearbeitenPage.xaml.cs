/*
 * A Xamarin.Forms page binds its XAML to the view model it receives, and on the accept click lets
 * that view model decide whether the edit is taken over before returning to the navigation root.
 */
using System;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularMaterialBearbeitenPage : ContentPage
    {
        private readonly FormularMaterialBearbeitenViewModel _viewModel;

        public FormularMaterialBearbeitenPage(FormularMaterialBearbeitenViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();

            BindingContext = viewModel;
        }

        #region UI-Events

        private async void OnUbernehmenClicked(object sender, EventArgs e)
        {
            // When this returns false, the page stays open so the user can correct the form.
            if (_viewModel.OnUebernehmen())
            {
                await Navigation.PopToRootAsync();
            }
        }

        #endregion UI-Events
    }
}
