using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Mitarbeiter für das Zeitenformular.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class FormularMitarbeiterModel: INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// Gets the mitarbeiter identifier.
        /// </summary>
        /// <value>
        /// The mitarbeiter identifier.
        /// </value>
        public int MitarbeiterId { get; }

        /// <summary>
        /// Personalnummer.
        /// </summary>
        public string Personalnummer { get; }

        /// <summary>
        /// Anrede.
        /// </summary>
        public string Anrede { get; }

        /// <summary>
        /// Vorname.
        /// </summary>
        public string Vorname { get; }

        /// <summary>
        /// Nachname.
        /// </summary>
        public string Nachname { get; }

        /// <summary>
        /// Qualifikation.
        /// </summary>
        public string Qualifikation { get; }

        /// <summary>
        /// Gets the name der Mitarbeiters für die Anzeige.
        /// </summary>
        /// <value>
        /// The voller name.
        /// </value>
        public string VollerName => string.Format("{0}, {1}", Nachname, Vorname);

        /// <summary>
        /// The backing field lets the setter raise PropertyChanged so bound selection UIs update.
        /// </summary>
        private bool _ausgewaehlt;

        /// <summary>
        /// Is this employee selected in the current <see cref="FormularZeitenzeileEditModel" />
        /// </summary>
        /// <value>
        ///   <c>true</c> if ausgewaehlt; otherwise, <c>false</c>.
        /// </value>
        public bool Ausgewaehlt
        {
            get => _ausgewaehlt;
            set
            {
                _ausgewaehlt = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Render als Text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return VollerName;
        }

        /// <summary>
        /// Sorts by the "Nachname, Vorname" display text using ordinal comparison. Case and umlauts
        /// therefore sort by code point, not by culture. A non-employee argument throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var o = (FormularMitarbeiterModel)obj;
            return string.Compare(VollerName, o.VollerName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularMitarbeiterModel" /> class.
        /// </summary>
        /// <param name="mitarbeiterId">The mitarbeiter identifier.</param>
        /// <param name="personalnummer">The personalnummer.</param>
        /// <param name="anrede">The anrede.</param>
        /// <param name="vorname">The vorname.</param>
        /// <param name="nachname">The nachname.</param>
        /// <param name="qualifikation">The qualifikation.</param>
        /// <param name="ausgewaehlt">The ausgewaehlt.</param>
        public FormularMitarbeiterModel(int mitarbeiterId, string personalnummer, string anrede, string vorname, string nachname, string qualifikation,
            bool ausgewaehlt)
        {
            MitarbeiterId = mitarbeiterId;
            Personalnummer = personalnummer;
            Anrede = anrede;
            Vorname = vorname;
            Nachname = nachname;
            Qualifikation = qualifikation;
            // Assigned through the property, but no handler can be attached yet during
            // construction, so no event reaches anyone.
            Ausgewaehlt = ausgewaehlt;
        }

        /// <summary>
        /// Identity is MitarbeiterId only. Selection state and names are ignored, so the same
        /// employee with a different Ausgewaehlt value is still equal.
        /// </summary>
        protected bool Equals(FormularMitarbeiterModel other)
        {
            return MitarbeiterId == other.MitarbeiterId;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((FormularMitarbeiterModel) obj);
        }

        /// <summary>
        /// Implements the ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(FormularMitarbeiterModel left, FormularMitarbeiterModel right)
        {
            // Two null operands are equal; one null operand gives false.
            return Equals(left, right);
        }

        /// <summary>
        /// Implements the !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(FormularMitarbeiterModel left, FormularMitarbeiterModel right)
        {
            // Two null operands are equal; one null operand gives true.
            return !Equals(left, right);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is the id, consistent with Equals.
            return MitarbeiterId;
        }
    }
}
