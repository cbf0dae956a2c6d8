/*
 * Gates camera use on the camera permission and runs a caller-supplied task only once it is
 * granted. The permission is read through the platform service and requested when not yet granted.
 * A definite refusal leads to a platform-specific hint shown through the alert handler instead.
 */
using System.Threading.Tasks;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace Fentetor.App2.Functions
{
    public static class CameraHelper
    {
        public static async Task CheckAndStartCamera(IAlertHandler alerthandler, Logger logger, System.Func<Task> funcToRun)
        {
            PermissionStatus status = await CheckCameraPermissionAsync();
            // Granted runs the task and Unknown ends silently with no alert. Any other status,
            // such as Denied, shows the hint about the OS permission settings.
            if (PermissionStatus.Granted == status)
            {
                await funcToRun.Invoke();
            }
            else if (PermissionStatus.Unknown != status)
            {
                // Dem User sagen, dass er das OS-Menü für Berechtigungen aufrufen soll
                await ShowAlertFotoBerechtigungAsync(alerthandler, logger);
            }
        }



        public static async Task<PermissionStatus> CheckCameraPermissionAsync()
        {
            // Checking first means the request prompt appears only when the permission is not
            // already granted. The request's answer then replaces the checked status as the
            // result.
            var status = await DependencyService.Get<IPlatformFunctions>().CheckStatusAsync<Camera>();

            if (status != PermissionStatus.Granted)
            {
                status = await DependencyService.Get<IPlatformFunctions>().RequestAsync<Camera>();
            }
            return status;
        }



        public static async Task ShowAlertFotoBerechtigungAsync(IAlertHandler alerthandler, Logger logger)
        {
            string meldung;
            // The message text depends on the running platform, and platforms other than iOS and
            // Android get the general text.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    meldung = AppResourcesCommon.FotoKeineBerechtigungIOS;
                    break;
                case Device.Android:
                    meldung = AppResourcesCommon.FotoKeineBerechtigungAndroid;
                    break;
                default:
                    meldung = AppResourcesCommon.FotoKeineBerechtigungAllgemein;
                    break;
            }

            await alerthandler.ShowAlert(AppResourcesCommon.PopupHinweis, meldung);
        }
    }
}
