using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Basisklasse für Tabellenzeilen, die vom Benutzer ändern kann (Verknüpfung ViewModel - Model)
    /// </summary>
    public abstract class FormularTabellenzeileEditModel
    {
        /// <summary>
        /// Tracks multiple changes
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Every notification marks the row as changed. Raising it for display-only reasons would
        /// also flag the row as edited.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Set before the event fires, so handlers already see IsChanged true.
            IsChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
