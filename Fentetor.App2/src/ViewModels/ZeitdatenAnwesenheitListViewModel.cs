/*
 * Shows one employee's attendance one day at a time by paging through day summaries the caller
 * passes in. The entry at _index supplies the header texts through _zdvm, and LoadList rebuilds
 * its bookings into the Zbvm rows. Minus and Plus move _index and AngezeigterTag together by one
 * day and then reload. Entry 0 belongs to the starting day and each higher index to one day
 * earlier, so the list has to be ordered newest first.
 */
using NodaTime;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Fentetor.BusinessLayer;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Functions;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenAnwesenheitListViewModel : IZeitdatenListViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Rows for the shown day. LoadList clears and refills this same collection rather than
        /// assigning a new one, so the setter's notification fires only when a caller replaces it.
        /// </summary>
        public ObservableCollection<ZeitdatenBuchungsdetailsViewModel> Zbvm
        {
            get
            {
                return _zbvm;
            }
            set
            {
                _zbvm = value;
                OnPropertyChanged(nameof(Zbvm));
            }
        }

        public string Titel { get; }

        public string VonText
        {
            get
            {
                // _zdvm is null when the list entry for the shown day is null. The header then
                // falls back to the bare day and month name of AngezeigterTag, for both Von and
                // Bis.
                if (_zdvm != null)
                    return _zdvm.VonText;
                else
                {
                    return AngezeigterTag.LocalDateTime.ToDateTimeUnspecified().ToString("dd. MMMM");
                }
            }
        }

        public string BisText
        {
            get
            {
                if (_zdvm != null)
                    return _zdvm.BisText;
                else
                {
                    return AngezeigterTag.LocalDateTime.ToDateTimeUnspecified().ToString("dd. MMMM");
                }
            }
        }

        public string ArbeitszeitText
        {
            get
            {
                // With no summary for the day, work and break show a zero duration. The unpaid
                // text is empty instead, as the summary itself leaves it when its sum is zero.
                if (_zdvm != null)
                    return _zdvm.ArbeitszeitText;
                else
                {
                    return "00:00 h";
                }
            }
        }

        public string PausenzeitText
        {
            get
            {
                if (_zdvm != null)
                    return _zdvm.PausenzeitText;
                else
                {
                    return "00:00 h";
                }
            }
        }

        public string UnbezahlteArbeitszeitText
        {
            get
            {
                if (_zdvm != null)
                    return _zdvm.UnbezahlteArbeitszeitText;
                else
                {
                    return "";
                }
            }
        }

        public bool FromAnwesenheitsliste { get { return true; } }

        public string TagStamp
        {
            get
            {
                return AngezeigterTag.LocalDateTime.ToDateTimeUnspecified().ToString("dddd, dd. MMMM");
            }
        }

        /// <summary>
        /// The summary currently shown, which LoadList replaces or sets to null. Until LoadList
        /// first runs it is an empty instance whose texts are unset.
        /// </summary>
        private ZeitdatenDetailsViewModel _zdvm = new ZeitdatenDetailsViewModel();
        private readonly ObservableCollection<ZeitdatenDetailsViewModel> _zdvmList = new ObservableCollection<ZeitdatenDetailsViewModel>();
        private readonly bool _positionAktiv;
        private readonly int _zurueckTage;
        /// <summary>
        /// Offset into _zdvmList, kept within 0 to _zurueckTage - 1 by the two commands. With
        /// _zurueckTage 7, the user can step back at most six days.
        /// </summary>
        private int _index;
        /// <summary>
        /// Set while a command body runs, so a second invocation during it returns at once. It is
        /// reset on every exit path.
        /// </summary>
        private bool _commandAlreadyRunning;
        private ObservableCollection<ZeitdatenBuchungsdetailsViewModel> _zbvm = new ObservableCollection<ZeitdatenBuchungsdetailsViewModel>();

        public ZonedDateTime AngezeigterTag { get; set; } = CommonFunctions.GetNow();

        public ZeitdatenAnwesenheitListViewModel()
        {
        }

        /// <summary>
        /// The position flag from the configuration goes to every row, remark editing is never
        /// enabled here, and the title is the employee's full name. The list is loaded at index 0,
        /// which matches AngezeigterTag starting at the current time.
        /// </summary>
        public ZeitdatenAnwesenheitListViewModel(IDatabaseService db, AppKonfig konfig, ObservableCollection<ZeitdatenDetailsViewModel> zeitlist, int zurueckTage, int mitarbeiterId)
        {
            _zurueckTage = zurueckTage;
            _positionAktiv = konfig.GetKonfig<bool>(AppKonfig.FeaturePosition).Wert;
            Titel = db.GetMitarbeiter((RessourceId)mitarbeiterId).VollerName;
            _commandAlreadyRunning = false;
            _index = 0;

            _zdvmList = zeitlist;
            LoadList();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void LoadList()
        {
            // Cleared first so rows from the previous day never mix with the new day's rows, even
            // when the new entry is null.
            Zbvm.Clear();

            if (_zdvmList[_index] != null)
            {
                _zdvm = _zdvmList[_index];

                foreach (var z in _zdvmList[_index].Zeitbuchungen)
                {
                    Zbvm.Add(new ZeitdatenBuchungsdetailsViewModel(z, false, _positionAktiv));
                }
            }
            else
                _zdvm = null;

            Refresh();
        }

        public System.Windows.Input.ICommand MinusCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_commandAlreadyRunning)
                        return;

                    _commandAlreadyRunning = true;

                    // Already at the oldest available day: show a toast and leave the index and
                    // date unchanged.
                    if (_index == _zurueckTage - 1)
                    {
                        ShowToast(AppResources.TagNichtVerfuegbarVergangene);
                        _commandAlreadyRunning = false;
                        return;
                    }

                    _index++;
                    AngezeigterTag = AngezeigterTag.Minus(Duration.FromDays(1));
                    LoadList();
                    _commandAlreadyRunning = false;
                });
            }
        }

        public System.Windows.Input.ICommand PlusCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_commandAlreadyRunning)
                        return;

                    _commandAlreadyRunning = true;

                    // Index 0 is the starting day, so the list holds no later day.
                    if (_index == 0)
                    {
                        ShowToast(AppResources.TagNichtVerfuegbarZukuenftige);
                        _commandAlreadyRunning = false;
                        return;
                    }

                    _index--;
                    AngezeigterTag = AngezeigterTag.Plus(Duration.FromDays(1));
                    LoadList();
                    _commandAlreadyRunning = false;
                });
            }
        }

        private static void ShowToast(string text)
        {
            // If no popup handler is registered, the toast is skipped.
            var ph = DependencyService.Get<Apps.Common.Interfaces.IPopupHandler>();
            ph?.ShowActionToast(text);
        }

        /// <summary>
        /// UnbezahlteArbeitszeitText is included here.
        /// </summary>
        private void Refresh()
        {
            // Every header text forwards to _zdvm, so all of them are announced after a day
            // change. Zbvm is included for bindings that read the collection as a whole.
            OnPropertyChanged(nameof(Zbvm));
            OnPropertyChanged(nameof(TagStamp));
            OnPropertyChanged(nameof(VonText));
            OnPropertyChanged(nameof(BisText));
            OnPropertyChanged(nameof(PausenzeitText));
            OnPropertyChanged(nameof(ArbeitszeitText));
            OnPropertyChanged(nameof(UnbezahlteArbeitszeitText));
        }
    }
}
