/*
 * Supplies the constructor for a Xamarin.Forms content page and only initializes its components.
 */
using Fentetor.App2.Views.MasterDetail;
using Fentetor.Functions.ObjectTypes.Order;
using Fentetor.Functions.ObjectTypes.Service;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public partial class FormularMaterialeingabePage : ContentPage
    {
        public FormularMaterialeingabePage()
        {
            // Sets up the page's declared controls so they exist before the page is shown.
            InitializeComponent();
        }
    }
}
