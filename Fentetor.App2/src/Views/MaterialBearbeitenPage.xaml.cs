/*
 * Shows a compiled XAML page bound to the view model supplied at construction.
 */
using Fentetor.App2.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialBearbeitenPage : ContentPage {

        public MaterialBearbeitenPage(MaterialBearbeitenViewModel bearbeitenViewModel) {
            InitializeComponent();
            // The XAML's bindings resolve against this view model.
            this.BindingContext = bearbeitenViewModel;
        }
    }
}
