/*
 * Exposes Android platform actions to shared code: ending the app by killing its own process, and
 * permission checks, permission requests and email composition passed straight through to
 * Xamarin.Essentials.
 */
using System.Threading.Tasks;
using Fentetor.Apps.Common.Interfaces;
using Xamarin.Essentials;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class PlatformFunctions : IPlatformFunctions
    {
        public void CloseApp()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        public Task<PermissionStatus> CheckStatusAsync<T>() where T : Permissions.BasePermission, new() => Permissions.CheckStatusAsync<T>();

        public Task<PermissionStatus> RequestAsync<T>() where T : Permissions.BasePermission, new() => Permissions.RequestAsync<T>();

        public Task ComposeEmailAsync(EmailMessage message) => Email.ComposeAsync(message);
    }
}
