/*
 * Read-only strings for an info view, such as FirmenId, AppVersion and InfoLizenz. It also has two
 * async actions, and SendeLogfilesAsync yields a bool.
 */
using System.Threading.Tasks;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public interface IInfoViewModel
    {
        string FirmenId { get; }
        string AppkennungMitarbeiter { get; }
        string Zugangsdaten { get; }
        string AppName { get; }
        string AppInfo { get; }
        string AppVersion { get; }
        string InfoGeraet { get; }
        string InfoLizenz { get; }

        Task<bool> SendeLogfilesAsync();
        Task EntwicklerfunktionenAsync();
    }
}
