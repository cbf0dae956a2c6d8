/*
 * A Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoDataFoundPage : ContentPage
	{
		public NoDataFoundPage()
		{
			// Loads the XAML layout; named elements are usable only afterwards.
			InitializeComponent();
		}
	}
}
