/*
 * Shows one carousel item on a compiled XAML page by making that item the page's binding context.
 */
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Fentetor.App2.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotoContentPage : ContentPage
    {
        public FotoContentPage(FotoCarouselItem fci)
     {
            InitializeComponent();
            // Set after InitializeComponent, so the controls the XAML builds already exist and
            // pick up the item's values.
            this.BindingContext = fci;
        }
    }
}
