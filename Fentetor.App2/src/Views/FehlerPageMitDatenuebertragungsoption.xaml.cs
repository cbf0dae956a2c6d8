/*
 * Code-behind for a Xamarin.Forms page whose whole layout is compiled from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FehlerPageMitDatenuebertragungsoption : ContentPage
	{
		public FehlerPageMitDatenuebertragungsoption ()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
