using Fentetor.Apps.Common.Interfaces;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class PlatformFunctions : IPlatformFunctions
    {
        public void CloseApp()
        {
            // Ends the process immediately. Activity lifecycle callbacks do not run.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
