/*
 * Presents one day's bookings as a list by forwarding the day-level texts from a
 * ZeitdatenDetailsViewModel and wrapping each booking of that day in a
 * ZeitdatenBuchungsdetailsViewModel when the object is built. Configuration decides once, in the
 * constructor, whether remarks and positions are shown. The plus and minus commands are null, and
 * the item is never marked as coming from the attendance list.
 */
using Fentetor.App2.Resources;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenZeitbuchungenListViewModel : IZeitdatenListViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Placeholder instance that the constructor replaces with the passed day.
        /// </summary>
        private readonly ZeitdatenDetailsViewModel _zdvm = new ZeitdatenDetailsViewModel();
        public ObservableCollection<ZeitdatenBuchungsdetailsViewModel> Zbvm { get; set; } = new ObservableCollection<ZeitdatenBuchungsdetailsViewModel>();

        /// <summary>
        /// Joins the day string and the worked time with a single space.
        /// </summary>
        public string Titel => _zdvm.TagString + " " + _zdvm.ArbeitszeitText;
        public string VonText => _zdvm.VonText;
        public string BisText => _zdvm.BisText;
        public string ArbeitszeitText => _zdvm.ArbeitszeitText;
        public string PausenzeitText => _zdvm.PausenzeitText;
        public string UnbezahlteArbeitszeitText => _zdvm.UnbezahlteArbeitszeitText;
        public bool FromAnwesenheitsliste => false;
        public string TagStamp => "";

        public ICommand MinusCommand => null;
        public ICommand PlusCommand => null;

        public ZeitdatenZeitbuchungenListViewModel(AppKonfig konfig, ZeitdatenDetailsViewModel zdvm)
        {
            _zdvm = zdvm;

            // Remarks are shown for any nonzero Bemerkungsfeld value, such as 1 or 2, and hidden
            // for 0.
            var showBemerkung = konfig.GetKonfig<int>(AppKonfig.Bemerkungsfeld).Wert != 0;
            // Positions are shown only when both the position setting and the position feature are
            // on.
            var showPosition = konfig.GetKonfig<bool>(AppKonfig.PositionAktiv).Wert
                               && konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert;// Verkleinerung des Textfeldes wenn position nicht erfasst wird

            // The booking list is read only here, so a later change to zdvm.Zeitbuchungen does not
            // update Zbvm.
            foreach (var z in zdvm.Zeitbuchungen)
            {
                Zbvm.Add(new ZeitdatenBuchungsdetailsViewModel(z, showBemerkung, showPosition));
            }

            OnPropertyChanged(nameof(Zbvm));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
