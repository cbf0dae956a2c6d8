/*
 * Shows an action toast with the given message.
 */
namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPopupHandler
    {
        void ShowActionToast(string message);
    }
}
