using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
	public partial class MaterialbuchungenListPage : ContentPage
	{
	}
}
