/*
 * Wraps one leave request for data binding: each setter ignores equal values, otherwise stores the
 * value and raises PropertyChanged for itself and for the display properties derived from it. All
 * notifications pass through OnPropertyChanged, which sets IsChanged, so any effective setter call
 * marks the item as changed, while both constructors assign fields directly and leave it false.
 * VonDatum and BisDatum keep the start on or before the end by pulling the other date along.
 * DateTime wrappers, an integer index for the day rating and a localized status text adapt the
 * values for controls.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using Fentetor.Utils.Extensions;
using Fentetor.App2.Resources;

namespace Fentetor.App2.ViewModels
{
    public class UrlaubsantragGuiItem : INotifyPropertyChanged
    {


        private LocalDate _vonDatum;
        private LocalDate _bisDatum;
        private ETagesbewertung _tagesbewertung;
        private LocalDate _antragsdatum;
        private EUrlaubsantragstatus _antragstatus;
        private RessourceId _antragstellerId;
        private string _bemerkungAntragsteller;
        private string _bemerkungGenehmiger;
        private string _genehmigerVollerName;
        private string _vertretung;
        private Instant _letzterBearbeitungszeitpunkt;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Becomes true on any property notification and is only reset by the constructors or by a
        /// caller.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Has no setter, so the parameterless constructor leaves it at Guid.Empty.
        /// </summary>
        public Guid Id { get; }

        public LocalDate VonDatum
        {
            get { return _vonDatum; }
            set
            {
                // Returning early on equal values keeps the two date setters from calling each
                // other endlessly.
                if (_vonDatum == value) return;
                _vonDatum = value;
                OnPropertyChanged("VonDatum");
                OnPropertyChanged("VonDate");
                OnPropertyChanged("VonBisString");

                // Moves the end along when the new start lies after it; e.g. start set to the 10th
                // with end the 8th makes the end the 10th, and the nested BisDatum setter then
                // finds VonDatum not later and stops.
                if (BisDatum < _vonDatum)
                {
                    BisDatum = _vonDatum;
                }
            }
        }

        public LocalDate BisDatum
        {
            get { return _bisDatum; }
            set
            {
                if (_bisDatum == value) return;
                _bisDatum = value;
                OnPropertyChanged("BisDatum");
                OnPropertyChanged("BisDate");
                OnPropertyChanged("VonBisString");
                // Mirror of the VonDatum rule: an end before the start pulls the start back to the
                // end.
                if (VonDatum > _bisDatum)
                {
                    VonDatum = _bisDatum;
                }
            }

        }
        /// <summary>
        /// DateTime view of VonDatum via FromLocalDate and ToLocalDate; writes go through the
        /// VonDatum setter, so the ordering rule and its notifications apply.
        /// </summary>
        public DateTime VonDate
        {
            get { return VonDatum.FromLocalDate(); }
            set { VonDatum = value.ToLocalDate(); } 
        }

        /// <summary>
        /// DateTime view of BisDatum; writes go through the BisDatum setter and its ordering rule.
        /// </summary>
        public DateTime BisDate
        {
            get { return BisDatum.FromLocalDate(); }
            set { BisDatum = value.ToLocalDate(); }
        }

        /// <summary>
        /// Shows one date for a single-day request and two dates joined by " - " otherwise, both in
        /// the current culture's short date pattern "d"; the date setters raise its change.
        /// </summary>
        public string VonBisString
        {
            get
            {
                if (!(VonDatum == BisDatum))
                {
                    return string.Format("{0} - {1}", VonDatum.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo), BisDatum.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo));
                }
                else
                {
                    return VonDatum.ToString("d", System.Globalization.DateTimeFormatInfo.CurrentInfo);
                }
            }
        }


        /// <summary>
        /// Maps the day rating to a picker index, 0 for GanzerTag and 1 for HalberTag; an index
        /// outside 0 and 1 throws ArgumentException before anything is changed.
        /// </summary>
        public int TagesbewertungIndex
        {
            get { return TagesbewertungToIndex(_tagesbewertung); }
            set
            {
                var tagesbewertung = TagesbewertungFromIndex(value);
                if (_tagesbewertung == tagesbewertung) return;
                // Goes through the Tagesbewertung setter so both Tagesbewertung and
                // TagesbewertungIndex are announced.
                Tagesbewertung = tagesbewertung;
            }
        }

        private static int TagesbewertungToIndex(ETagesbewertung tagesbewertung)
        {
            switch (tagesbewertung)
            {
                case ETagesbewertung.GanzerTag: return 0;
                case ETagesbewertung.HalberTag: return 1;
            }
            // Reached for any rating other than the two handled cases, so reading
            // TagesbewertungIndex throws for such a value.
            throw new System.ArgumentException("Unbekannter Wert von ETagesbewertung");
        }

        private static ETagesbewertung TagesbewertungFromIndex(int index)
        {
            switch (index)
            {
                case 0: return ETagesbewertung.GanzerTag;
                case 1: return ETagesbewertung.HalberTag;
            }
            throw new System.ArgumentException("Unbekannter Index für ETagesbewertung");
        }

        public ETagesbewertung Tagesbewertung
        {
            get { return _tagesbewertung; }
            set
            {
                if (_tagesbewertung == value) return;
                _tagesbewertung = value;
                OnPropertyChanged("Tagesbewertung");
                // The index is derived from the rating, so its binding is notified as well.
                OnPropertyChanged("TagesbewertungIndex");
            }
        }

        public LocalDate Antragsdatum
        {
            get { return _antragsdatum; }
            set
            {
                if (_antragsdatum == value) return;
                _antragsdatum = value;
                OnPropertyChanged("Antragsdatum");
            }
        }

        public EUrlaubsantragstatus Antragstatus
        {
            get { return _antragstatus; }
            set
            {
                if (_antragstatus == value) return;
                _antragstatus = value;
                OnPropertyChanged("Antragstatus");
                // AntragstatusString is derived from the status, so its binding is notified as
                // well.
                OnPropertyChanged("AntragstatusString");
            }
        }

        /// <summary>
        /// Recomputed on every read from the current status.
        /// </summary>
        public string AntragstatusString => GetTextFuerUrlaubsantragstatus(_antragstatus);

        /// <summary>
        /// Returns the localized resource text for each status; a value outside the listed cases
        /// throws ArgumentException.
        /// </summary>
        private static string GetTextFuerUrlaubsantragstatus(EUrlaubsantragstatus antragstatus)
        {
            switch (antragstatus)
            {
                case EUrlaubsantragstatus.Erfasst:
                    return AppResources.UrlaubsantragstatusErfasst;
                case EUrlaubsantragstatus.Gestellt:
                    return AppResources.UrlaubsantragstatusGestellt;
                case EUrlaubsantragstatus.Genehmigt:
                    return AppResources.UrlaubsantragstatusGenehmigt;
                case EUrlaubsantragstatus.Abgelehnt:
                    return AppResources.UrlaubsantragstatusAbgelehnt;
                case EUrlaubsantragstatus.Storniert:
                    return AppResources.UrlaubsantragstatusStorniert;
                case EUrlaubsantragstatus.GenehmigtStorniert:
                    return AppResources.UrlaubsantragstatusGenehmigtStorniert;
                case EUrlaubsantragstatus.Geloescht:
                    return AppResources.UrlaubsantragstatusGeloescht;
                default:
                    throw new ArgumentException("Unbekannter Enumwert");
            }
        }

        public RessourceId AntragstellerId
        {
            get { return _antragstellerId; }
            set
            {
                if (_antragstellerId == value) return;
                _antragstellerId = value;
                OnPropertyChanged("AntragstellerId");
            }
        }

        public string BemerkungAntragsteller
        {
            get { return _bemerkungAntragsteller; }
            set
            {
                if (_bemerkungAntragsteller == value) return;
                _bemerkungAntragsteller = value;
                OnPropertyChanged("BemerkungAntragsteller");
            }
        }

        public string BemerkungGenehmiger
        {
            get { return _bemerkungGenehmiger; }
            set
            {
                if (_bemerkungGenehmiger == value) return;
                _bemerkungGenehmiger = value;
                OnPropertyChanged("BemerkungGenehmiger");
            }
        }

        /// <summary>
        /// Whitespace-only remarks count as no remark.
        /// </summary>
        public bool HatBemerkungGenehmiger => !string.IsNullOrWhiteSpace(BemerkungGenehmiger);

        public string GenehmigerVollerName
        {
            get { return _genehmigerVollerName; }
            set
            {
                if (_genehmigerVollerName == value) return;
                _genehmigerVollerName = value;
                OnPropertyChanged("GenehmigerVollerName");
            }
        }

        /// <summary>
        /// Whitespace-only names count as no approver.
        /// </summary>
        public bool HatGenehmiger => !string.IsNullOrWhiteSpace(GenehmigerVollerName);

        public string Vertretung
        {
            get { return _vertretung; }
            set
            {
                if (_vertretung == value) return;
                _vertretung = value;
                OnPropertyChanged("Vertretung");
            }
        }

        public Instant LetzterBearbeitungszeitpunkt
        {
            get { return _letzterBearbeitungszeitpunkt; }
            set
            {
                if (_letzterBearbeitungszeitpunkt == value) return;
                _letzterBearbeitungszeitpunkt = value;
                OnPropertyChanged("LetzterBearbeitungszeitpunkt");
            }
        }

        /// <summary>
        /// Editing is allowed only while the request is still Erfasst.
        /// </summary>
        public bool IstBearbeitenMoeglich()
        {
            return _antragstatus == EUrlaubsantragstatus.Erfasst;
        }

        /// <summary>
        /// Cancelling is offered only for Gestellt here, although UrlaubsantragStornieren in
        /// UrlaubViewModel also handles Genehmigt.
        /// </summary>
        public bool IstStornierenMoeglich()
        {
            return _antragstatus == EUrlaubsantragstatus.Gestellt;
        }

        /// <summary>
        /// Assigns the fields directly, so neither the start-before-end rule nor notifications run
        /// and a given range is kept as passed.
        /// </summary>
        public UrlaubsantragGuiItem(Guid id, LocalDate vonDatum, LocalDate bisDatum, 
            ETagesbewertung tagesbewertung, 
            LocalDate antragsdatum, EUrlaubsantragstatus antragstatus, RessourceId antragstellerId, string bemerkungAntragsteller, string bemerkungGenehmiger, string genehmigerVollerName, string vertretung, 
            Instant letzterBearbeitungszeitpunkt)
        {
            Id = id;
            _vonDatum = vonDatum;
            _bisDatum = bisDatum;
            _tagesbewertung = tagesbewertung;
            _antragsdatum = antragsdatum;
            _antragstatus = antragstatus;
            _antragstellerId = antragstellerId;
            _bemerkungAntragsteller = bemerkungAntragsteller;
            _bemerkungGenehmiger = bemerkungGenehmiger;
            _genehmigerVollerName = genehmigerVollerName;
            _vertretung = vertretung;
            _letzterBearbeitungszeitpunkt = letzterBearbeitungszeitpunkt;
            IsChanged = false;

        }
        public UrlaubsantragGuiItem()
        {
            IsChanged = false;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The flag is set before handlers run, so they already see the item as changed.
            IsChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
