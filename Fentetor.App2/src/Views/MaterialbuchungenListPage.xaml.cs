/*
 * Sets up the list page by giving the resource template selector code-built phone and tablet row
 * templates, setting the group header template, then binding the view model and passing it this
 * page's navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaterialbuchungenListPage : ContentPage
	{
		public MaterialbuchungenListPage(MaterialbuchungenListViewModel materialbuchungenListViewModel)
		{
			// Must run first, because it loads the Resources and the CollectionView used below.
			InitializeComponent();
			// The row and header templates are built in code (TabletZeile, PhoneZeile, CreateGruppenKopfTemplate).
			var selector = (PhoneTabletDataTemplateSelector)Resources["DataTemplateSelector"];
			// Each template receives this page through parentValues.
			selector.TabletDataTemplate = new DataTemplate(new TabletZeile { parentValues = new object[] { this } }.LoadDataTemplate);
			selector.PhoneDataTemplate = new DataTemplate(new PhoneZeile { parentValues = new object[] { this } }.LoadDataTemplate);
			CollectionView.GroupHeaderTemplate = CreateGruppenKopfTemplate();
			BindingContext = materialbuchungenListViewModel;
			materialbuchungenListViewModel.Navigation = this.Navigation;
		}
	}
}
