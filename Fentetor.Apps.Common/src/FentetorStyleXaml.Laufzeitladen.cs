/*
 * Loads this resource dictionary's XAML markup at runtime, filling the dictionary with the styles
 * it declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.Apps.Common
{
    public partial class FentetorStyleXaml : ResourceDictionary
    {

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Fentetor.Apps.Common.FentetorStyleXaml));
        }
    }
}
