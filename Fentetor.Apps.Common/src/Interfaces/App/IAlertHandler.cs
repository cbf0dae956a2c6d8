/*
 * Alert contract with two overloads: one shows a title and message, the other also takes accept
 * and cancel texts and returns a bool.
 */
using System.Threading.Tasks;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public interface IAlertHandler
    {
        Task ShowAlert(string title, string message);
        Task<bool> ShowAlert(string title, string message, string buttonAccept, string buttonCancel);
    }
}
