/*
 * Groups an order-tree view model and a service-list view model for a combined selection. It can
 * prefill both from the order and service currently held by an IAuftragLeistungProvider. Only the
 * provider is kept in a field, and the konfig argument is not stored.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.ViewModels;
using Xamarin.Forms;
using static Fentetor.App2.Resources.AppResources;

namespace Fentetor.App2.ViewModels
{
    public class AuftragLeistungAuswahlViewModel : INotifyPropertyChanged
    {
        private readonly IAuftragLeistungProvider _auftragLeistungProvider;

        public AuftragsBaumViewModel AuftragsbaumViewModel { get; set; }
        public LeistungListViewModel LeistungAuswahlViewModel { get; set; }

        /// <summary>
        /// Leaves the provider and both child view models null, so KopiereVonZeitbuchung needs the
        /// four-argument constructor.
        /// </summary>
        public AuftragLeistungAuswahlViewModel() { }

        public AuftragLeistungAuswahlViewModel(AuftragsBaumViewModel auftragsbaumViewModel, LeistungListViewModel leistungListViewModel, IAuftragLeistungProvider auftragLeistungProvider, AppKonfig konfig)
        {
            _auftragLeistungProvider = auftragLeistungProvider;
            AuftragsbaumViewModel = auftragsbaumViewModel;
            LeistungAuswahlViewModel = leistungListViewModel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void KopiereVonZeitbuchung()
        {
            // A null order in the provider leaves the tree's current selection as it is.
            if (_auftragLeistungProvider.ZeitbuchungAuftrag != null)
            {
                AuftragsbaumViewModel.GewaehlterAuftrag = _auftragLeistungProvider.ZeitbuchungAuftrag;
            }

            if (_auftragLeistungProvider.ZeitbuchungLeistung != null)
            {
                LeistungAuswahlViewModel.GewaehlteLeistung = _auftragLeistungProvider.ZeitbuchungLeistung;
            }
            else
            {
                // Without a booked service, the existing service selection stays and only a change
                // for GewaehlteLeistungText is raised on this object.
                OnPropertyChanged("GewaehlteLeistungText");
            }
        }


        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
