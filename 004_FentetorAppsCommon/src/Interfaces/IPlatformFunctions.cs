using Fentetor.Apps.Common.Views;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPlatformFunctions
    {
        /// <summary>
        /// Ends the app through the platform, since shared code cannot do it.
        /// </summary>
        void CloseApp();
    }
}
