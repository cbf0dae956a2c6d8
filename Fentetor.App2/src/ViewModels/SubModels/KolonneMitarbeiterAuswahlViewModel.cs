/*
 * Manages the list of employees that can be picked for a crew and tracks which of them are
 * selected. LoadMitarbeiter fills AlleMaViewModels with the group leader's members, or with all
 * employees when no group leader is found for this device. SelectMitarbeiter marks the tiles whose
 * ids were saved as the last selection and collects them. SpeichereAuswahl replaces that selection
 * and persists its ids, which the next SelectMitarbeiter reads back.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.BusinessLayer.Domainmodel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fentetor.App2.Services;
using System.Linq;
#pragma warning disable CS0618

namespace Fentetor.App2.ViewModels.SubModels
{
    public class KolonneMitarbeiterAuswahlViewModel : INotifyPropertyChanged
    {
        private IDatabaseService _database;
        private readonly AppKonfig _konfig;
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged; additions and removals inside it
        /// are reported by ObservableCollection itself.
        /// </summary>
        private ObservableCollection<View> _kacheln = new ObservableCollection<View>();
        public ObservableCollection<View> Kacheln
        {
            get => _kacheln;
            set
            {
                _kacheln = value;
                OnPropertyChanged();
            }
        }

        public List<MitarbeiterKachelViewModel> AlleMaViewModels { get; set; } = new List<MitarbeiterKachelViewModel>();
        /// <summary>
        /// Filled only by SelectMitarbeiter and SpeichereAuswahl; SelectAll and UnselectAll change
        /// tile flags but leave this list as it is.
        /// </summary>
        public List<MitarbeiterKachelViewModel> AusgewaehlteMaViewModels { get; set; } = new List<MitarbeiterKachelViewModel>();


        /// <summary>
        /// Loading must come first, because SelectMitarbeiter matches the saved ids against
        /// AlleMaViewModels.
        /// </summary>
        public KolonneMitarbeiterAuswahlViewModel(IDatabaseService database, AppKonfig konfig)
        {
            _database = database;
            _konfig = konfig;
            LoadMitarbeiter();
            SelectMitarbeiter();
        }

        /// <summary>
        /// Takes a prebuilt tile list as-is, without querying the database or marking a selection;
        /// AusgewaehlteMaViewModels stays empty until SelectMitarbeiter or SpeichereAuswahl runs.
        /// </summary>
        public KolonneMitarbeiterAuswahlViewModel(List<MitarbeiterKachelViewModel> alleMaViewModels, IDatabaseService database, AppKonfig konfig)
        {
            _database = database;
            _konfig = konfig;
            AlleMaViewModels = alleMaViewModels;
        }

        public void SelectMitarbeiter()
        {
            // Clearing all flags first keeps tiles that are no longer in the saved selection from
            // staying marked.
            UnselectAll();
            IReadOnlyCollection<RessourceId> mitarbeiterIds = MitarbeiterService.GetLetzteMitarbeiterauswahl(_database, _konfig);
            AusgewaehlteMaViewModels.Clear();
            // Saved ids without a tile are ignored; with saved ids {3, 5} and tiles 1, 3 and 4,
            // only tile 3 ends up selected.
            foreach (MitarbeiterKachelViewModel mav in AlleMaViewModels.Where(mav => mitarbeiterIds.Contains(mav.Mitarbeiter.Id)))
            {
                mav.Ausgewaehlt = true;
                AusgewaehlteMaViewModels.Add(mav);
            }
        }

        public void LoadMitarbeiter()
        {
            AlleMaViewModels.Clear();
            IGruppenfuehrer gfuehrer = MitarbeiterService.GetGruppenfuehrer(_database, _konfig);
            if (gfuehrer != null)
            {
                //bin GF: Alle Gruppenmitglieder
                gfuehrer.Gruppenmitglieder.ForEach(mas => AlleMaViewModels.Add(new MitarbeiterKachelViewModel(mas)));
                
            }
            else
            {
                //bin kein GF: Alle MA
                _database.GetAlleMitarbeiter()
                .ForEach(mas => AlleMaViewModels.Add(new MitarbeiterKachelViewModel(mas)));
            }
        }

        public void SelectAll()
        {
            foreach (var mav in AlleMaViewModels)
            {
                mav.Ausgewaehlt = true;
            }
        }

        public void UnselectAll()
        {
            foreach (var mav in AlleMaViewModels)
            {
                mav.Ausgewaehlt = false;
            }
        }

        public void DatenNeuLaden()
        {
            LoadMitarbeiter();
            SelectMitarbeiter();
        }

        /// <summary>
        /// Stores the given tiles without touching their Ausgewaehlt flags and persists one
        /// RessourceId per tile; an empty list saves an empty selection.
        /// </summary>
        public void SpeichereAuswahl(List<MitarbeiterKachelViewModel> ausgewaehlteKacheln)
        {
            AusgewaehlteMaViewModels.Clear();
            AusgewaehlteMaViewModels.AddRange(ausgewaehlteKacheln);
            MitarbeiterService.SpeichereLetzteMitarbeiterauswahl(AusgewaehlteMaViewModels.Select(amvm => new RessourceId(amvm.Mitarbeiter.Id)), _database, _konfig);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
