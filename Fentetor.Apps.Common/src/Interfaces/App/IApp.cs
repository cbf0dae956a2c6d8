/*
 * Defines the Appzustand values and the app contract. IApp extends IAlertHandler with a Stammdaten
 * check, setting the state and main page, opening Einstellungen, pushing and closing pages,
 * pushing and popping popups, and reloading data. Zustand reports one of the three Appzustand
 * values.
 */
using System.Threading.Tasks;

using Fentetor.Apps.Common.Interfaces.App;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public enum Appzustand
    {
        Leerlauf,
        KeineZugangsdaten,
        KeineStammdaten
    }

    public interface IApp : IAlertHandler
    {
        bool HatStammdaten();
        void SetzeAppzustand();
        Task SetzeMainPageAsync();
        Task SetzeMainPageNachHandauftragAnlegen();
        void OeffneEinstellungen(bool nurZugangsdaten);

        Task OeffnePageAsync(ContentPage page);
        Task SchliesseAktuellePageAsync(bool modal);

        Appzustand Zustand { get; }

        void DatenNeuLaden();
        void DatenuebertragungDatenNeuLaden();
        Task OeffnePopupPageAsync(PopupPage popupPage);
        Task PopPopupPageAsync(bool animated = true);
    }
}
