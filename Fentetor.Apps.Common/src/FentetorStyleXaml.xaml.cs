/*
 * A compiled XAML resource dictionary whose entries come from its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.Apps.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FentetorStyleXaml : ResourceDictionary
	{
		public FentetorStyleXaml()
		{
			// Fills the dictionary with the resources declared in the markup.
			InitializeComponent();
		}
	}
}
