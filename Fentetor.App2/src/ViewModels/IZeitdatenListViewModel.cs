/*
 * Read-only contract for a list row: display strings, one flag, a stamp string, and minus/plus
 * commands that bindings can invoke.
 */
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    /// <summary>
    /// Extending INotifyPropertyChanged lets bound views refresh these get-only properties when
    /// implementers raise change events.
    /// </summary>
    public interface IZeitdatenListViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        string Titel { get; }
        string VonText { get; }
        string BisText { get; }
        string ArbeitszeitText { get; }
        string PausenzeitText { get; }
        string UnbezahlteArbeitszeitText { get; }
        bool FromAnwesenheitsliste { get; }
        string TagStamp { get; }

        ICommand MinusCommand { get; }
        ICommand PlusCommand { get; }
    }
}
