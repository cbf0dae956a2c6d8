/*
 * Prints a HybridWebView under a formularname, or writes it as PDF into a directory and returns a
 * string.
 */
using System.Threading.Tasks;

using Fentetor.Apps.Common.Views;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPrintService
    {
        void Print(HybridWebView viewToPrint, string formularname);
        Task<string> PrintToPdfAsync(HybridWebView view, string verzeichnis, string formularname);
    }
}
