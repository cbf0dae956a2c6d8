/*
 * Page whose back-button handling starts closing the topmost popup without animation, then still
 * applies the default back behavior.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnwesenheitslistePage : ContentPage
    {
        public AnwesenheitslistePage()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // The call is not awaited, so the base handler runs as soon as the pop starts.
                Navigation.PopPopupAsync(false);
            }
            catch
            {
                return base.OnBackButtonPressed();
            }
            return base.OnBackButtonPressed();
        }
    }
}
