/*
 * Declares a tabbed page that is compiled from XAML and only loads its markup. It also declares a
 * tabbed page base whose constructor accepts an app and a settings view model.
 */
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EinstellungenTabbedPage : TabbedPage
	{
		public EinstellungenTabbedPage()
		{
			// InitializeComponent must run before any XAML-defined child is used.
			InitializeComponent();
		}
    }

    public class EinstellungenTabbedPageBase : TabbedPage
    {
        public EinstellungenTabbedPageBase(IApp app, EinstellungenViewModelBase einstellungenEditViewModel)
        {

        }
    }
}
