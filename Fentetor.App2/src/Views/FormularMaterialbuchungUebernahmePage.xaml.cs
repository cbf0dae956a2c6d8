/*
 * Xamarin.Forms content page with compiled XAML markup; the class adds no logic beyond loading it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fentetor.BusinessLayer;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Utils;
using Fentetor.DatabaseLayer;

namespace Fentetor.App2.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularMaterialbuchungUebernahmePage : ContentPage
    {     

        public FormularMaterialbuchungUebernahmePage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
