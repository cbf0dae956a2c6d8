using System.Threading.Tasks;
using Fentetor.Apps.Common.Views;
using Xamarin.Essentials;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPlatformFunctions
    {
        /// <summary>
        /// Ends the app through the platform, since shared code cannot do it.
        /// </summary>
        void CloseApp();

        /// <summary>
        /// Xamarin.Essentials' permission check and request, which need the device.
        /// </summary>
        Task<PermissionStatus> CheckStatusAsync<T>() where T : Permissions.BasePermission, new();

        Task<PermissionStatus> RequestAsync<T>() where T : Permissions.BasePermission, new();

        /// <summary>
        /// Xamarin.Essentials' mail composer, which needs the device.
        /// </summary>
        Task ComposeEmailAsync(EmailMessage message);
    }
}
