using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NodaTime;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Einzelne Zeile im Zeitenformular zum Editieren. Zur Verknüpfung FormularZeitenzeileModel <-> FormularZeitenzeileEdit
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class FormularZeitenzeileEditModel: FormularTabellenzeileEditModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the datum.
        /// </summary>
        /// <value>
        /// The datum.
        /// </value>
        public LocalDate Datum { get; set; }

        /// <summary>
        /// Der an dem Eintrag beteiligte Mitarbeiter.
        /// </summary>
        /// <value>
        /// The mitarbeiter.
        /// </value>
        public List<FormularMitarbeiterModel> Mitarbeiter { get; set; }

        /// <summary>
        /// Gets or sets the text1.
        /// </summary>
        /// <value>
        /// The text1.
        /// </value>
        public string Text1 { get; set; }
        /// <summary>
        /// Gets or sets the text2.
        /// </summary>
        /// <value>
        /// The text2.
        /// </value>
        public string Text2 { get; set; }
        /// <summary>
        /// Gets or sets the text3.
        /// </summary>
        /// <value>
        /// The text3.
        /// </value>
        public string Text3 { get; set; }
        /// <summary>
        /// Gets or sets the text4.
        /// </summary>
        /// <value>
        /// The text4.
        /// </value>
        public string Text4 { get; set; }
        /// <summary>
        /// Gets or sets the text5.
        /// </summary>
        /// <value>
        /// The text5.
        /// </value>
        public string Text5 { get; set; }

        /// <summary>
        /// Gets or sets the zahl1.
        /// </summary>
        /// <value>
        /// The zahl1.
        /// </value>
        public decimal? Zahl1 { get; set; }
        /// <summary>
        /// Gets or sets the zahl2.
        /// </summary>
        /// <value>
        /// The zahl2.
        /// </value>
        public decimal? Zahl2 { get; set; }
        /// <summary>
        /// Gets or sets the zahl3.
        /// </summary>
        /// <value>
        /// The zahl3.
        /// </value>
        public decimal? Zahl3 { get; set; }

        /// <summary>
        /// Gets or sets the check1.
        /// </summary>
        /// <value>
        /// The check1.
        /// </value>
        public string Check1 { get; set; }
        /// <summary>
        /// Gets or sets the check2.
        /// </summary>
        /// <value>
        /// The check2.
        /// </value>
        public string Check2 { get; set; }
        
        private LocalTime? _von;

        /// <summary>
        /// Gets or sets Startzeit (null für rein adminstrative Buchungen). Resultiert mit <see cref="Bis"/> in <see cref="Dauer"/>.
        /// </summary>
        /// <value>
        /// The von.
        /// </value>
        public LocalTime? Von
        {
            get => _von;

            set
            {
                // The guard stops redundant notifications and breaks the mutual recursion between
                // Von and Bis.
                if (_von == value) return;
                _von = value;
                OnPropertyChanged();

                // Keeps Bis at or after Von by pulling Bis up to Von. An end time of exactly 00:00
                // is left alone, so a row running until midnight keeps its end. A null Bis is also
                // filled from Von.
                if (Bis == null || Bis < _von)
                {
                    if (Bis != new LocalTime(0,0))
                    Bis = _von;
                }
            }
        }

        private LocalTime? _bis;

        /// <summary>
        /// Gets or sets Endzeit (null für rein bürokratische Buchungen). Resultiert mit <see cref="Von"/> in <see cref="Dauer"/>.
        /// </summary>
        /// <value>
        /// The bis.
        /// </value>
        public LocalTime? Bis
        {
            get => _bis;

            set
            {
                if (_bis == value) return;
                _bis = value;
                OnPropertyChanged();

                // The mirror rule: if the end moves before the start, Von follows Bis. Comparisons
                // with null are false, so a null Von or Bis triggers nothing. Setting Bis to 00:00
                // never pulls Von back.
                if (Von > _bis)
                {
                    if (Bis != new LocalTime(0, 0))
                    Von = _bis;
                }
            }
        }

        /// <summary>
        /// Gets or sets the pause.
        /// </summary>
        /// <value>
        /// The pause.
        /// </value>
        public Period Pause { get; set; }

        /// <summary>
        /// Gets or sets Dauer (ohne Pause).
        /// </summary>
        /// <value>
        /// The dauer.
        /// </value>
        public Period Dauer { get; set; }

        /// <summary>
        /// Gets or sets the leistung.
        /// </summary>
        /// <value>
        /// The leistung.
        /// </value>
        public string Leistung { get; set; }

        /// <summary>
        /// Gets or sets the bemerkung.
        /// </summary>
        /// <value>
        /// The bemerkung.
        /// </value>
        public string Bemerkung { get; set; }

        /// <summary>
        /// Gets or sets the position nr.
        /// </summary>
        /// <value>
        /// The position nr.
        /// </value>
        public int PosNr { get; set; }

        /// <summary>
        /// Gets or sets the zeitbuchungs identifier.
        /// </summary>
        /// <value>
        /// The zeitbuchungs identifier.
        /// </value>
        public int? ZeitbuchungsId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularZeitenzeileEditModel"/> class.
        /// </summary>
        public FormularZeitenzeileEditModel()
        {
            // A new row starts unchanged. Only OnPropertyChanged, for example from Von, Bis or
            // MitarbeiterChanged, sets IsChanged.
            IsChanged = false;
        }

        protected bool Equals(FormularZeitenzeileEditModel other)
        {
            // Needs a non-null Mitarbeiter on both rows; a null list throws. Both rows list the
            // same employees: this row's are all in the other row, and there are as many.
            var otherMaIds = other.Mitarbeiter.Select(mi => mi.MitarbeiterId).ToList();
            // A null Pause always makes rows unequal, except a row compared with itself through
            // Equals(object)'s reference shortcut. Texts, Dauer and PosNr are not compared.
            var same = Mitarbeiter.Count == otherMaIds.Count &&
                       Mitarbeiter.All(m => otherMaIds.Contains(m.MitarbeiterId)) &&
                       Von == other.Von &&
                       Bis == other.Bis &&
                       Datum == other.Datum &&
                       Pause != null && Pause.Equals(other.Pause);
            return same;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((FormularZeitenzeileEditModel) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash mixes only fields that Equals compares; the employees are compared
                // whatever their order, so they are left out.
                var hashCode = _von.GetHashCode();
                hashCode = (hashCode * 397) ^ _bis.GetHashCode();
                hashCode = (hashCode * 397) ^ Datum.GetHashCode();
                hashCode = (hashCode * 397) ^ (Pause != null ? Pause.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(FormularZeitenzeileEditModel left, FormularZeitenzeileEditModel right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(FormularZeitenzeileEditModel left, FormularZeitenzeileEditModel right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            var sb = "{0} {1} - {2}; P {3} D {4}; PosNr {5}; {6}; {7}; {8}";
            // Mitarbeiter prints with List's default ToString, not the employee names.
            return string.Format(sb, Datum, Von, Bis, Pause?.ToDuration(), Dauer?.ToDuration(), PosNr, Mitarbeiter, Text1, Text2);
        }

        /// <summary>
        /// Call this after changing the Mitarbeiter list in place. Mutating the list raises nothing
        /// by itself, and this call also marks the row as changed.
        /// </summary>
        public void MitarbeiterChanged()
        {
            OnPropertyChanged(nameof(Mitarbeiter));
        }
    }
}
