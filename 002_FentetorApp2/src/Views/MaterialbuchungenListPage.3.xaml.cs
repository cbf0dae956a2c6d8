using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaterialbuchungenListPage : ContentPage
	{
	}
}
