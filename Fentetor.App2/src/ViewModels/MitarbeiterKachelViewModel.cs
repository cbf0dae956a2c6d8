/*
 * View model for one employee tile. `Ausgewaehlt` raises a change notification for bindings.
 * `MitarbeiterAuswahlGeaendert` raises `MitarbeiterAusgewaehlt` with the tile's employee but does
 * not change `Ausgewaehlt` itself. `AuswahlAenderbar` defaults to true and is not checked here.
 */
using Fentetor.BusinessLayer.Domainmodel;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fentetor.App2.ViewModels
{
    public class MitarbeiterKachelViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<IMitarbeiter> MitarbeiterAusgewaehlt;

        private bool _ausgewaehlt;

        public bool Ausgewaehlt
        {
            get => _ausgewaehlt;
            set
            {
                _ausgewaehlt = value;
                OnPropertyChanged(nameof(Ausgewaehlt));
            }
        }

        public bool AuswahlAenderbar { get; set; } = true;

        public IMitarbeiter Mitarbeiter { get; }

        /// <summary>
        /// Leaves `Mitarbeiter` null, so `MitarbeiterAuswahlGeaendert` then reports null.
        /// </summary>
        public MitarbeiterKachelViewModel()
        {

        }

        public MitarbeiterKachelViewModel(IMitarbeiter mitarbeiter)
        {
            Mitarbeiter = mitarbeiter;
        }

        public void MitarbeiterAuswahlGeaendert()
        {
            MitarbeiterAusgewaehlt?.Invoke(Mitarbeiter);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
