// Stand-in for the Rg.Plugins.Popup package, which NuGet here does not serve: popups lie on a stack of their own above
// the pages, as the plugin's do, so the modal stack stays as the pages left it.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Services;

    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _popups = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>The popups on screen, the top one last.</summary>
        public IReadOnlyList<PopupPage> PopupStack => _popups;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _popups.Add(page);
            return Task.CompletedTask;
        }

        // Pops the top popup; an empty popup stack is no error.
        public Task PopAsync(bool animate = true)
        {
            if (_popups.Count > 0)
            {
                _popups.RemoveAt(_popups.Count - 1);
            }
            return Task.CompletedTask;
        }
    }
}
