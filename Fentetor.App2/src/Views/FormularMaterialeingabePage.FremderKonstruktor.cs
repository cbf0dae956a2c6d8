// Out of the build (Compile Remove): the parameterless constructor of FormularMaterialeingabePage.Aufbau.cs; it calls a view model constructor that does not exist.
using Xamarin.Forms;

using Fentetor.App2.ViewModels;

namespace Fentetor.App2.Views
{
    public partial class FormularMaterialeingabePage : ContentPage
    {
        /// <summary>
        /// Created in the constructor after InitializeComponent, so the toolbar bindings set up
        /// there only resolve once BindingContext is assigned.
        /// </summary>
        FormularMaterialeingabeViewModel _viewModel;

        public FormularMaterialeingabePage()
        {
            InitializeComponent();

            _viewModel = new FormularMaterialeingabeViewModel(Navigation);
            BindingContext = _viewModel;

            // Toolbar items are not visual children of the page, so they are given the page's
            // binding context explicitly for their command bindings.
            MaterialUbernahmeButton.BindingContext = this.BindingContext;

            ScanButton.BindingContext = this.BindingContext;
        }
    }
}
