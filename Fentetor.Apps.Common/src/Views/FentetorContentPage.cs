using Xamarin.Forms;

namespace Fentetor.Apps.Common.Views
{
    /// <summary>
    ///     Base class for pages.
    /// </summary>
    public abstract class FentetorContentPage : ContentPage
    {
        /// <summary>
        /// Each derived page must supply its own handling of the navigation back button.
        /// </summary>
        public abstract bool OnNavigationBackButtonPressed();
    }
}
