/*
 * Wraps one booking as a checkable list row whose display values are read from the booking on each
 * access, and converts it into form rows split per calendar day. Besides the booking and the
 * remark, IsChecked is the only state, and it raises a change notification. OldCheckedState pairs
 * a booking id with a check flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Functions;
using AppResources = Fentetor.App2.Resources.AppResources;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using Fentetor.Utils.Intervals;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenListItem : INotifyPropertyChanged
    {
        // Konstruktoren
        public ZeitdatenListItem(IZeitbuchung zeitbuchung, string bemerkung)
        {
            Zeitbuchung = zeitbuchung;
            Bemerkung = bemerkung;
        }

        // Properties
        public int Id => Zeitbuchung.Id;
        public string Von => String.Format(AppResources.ZeitAnzeige, (Zeitbuchung.Bis.HasValue ? CommonFunctions.GetTimeOrDateTime(Zeitbuchung.Von, Zeitbuchung.Bis) : CommonFunctions.GetTimeIfTodayOrDateTime(Zeitbuchung.Von)));
        public string Bis => Zeitbuchung.Bis.HasValue ? String.Format(AppResources.ZeitAnzeige, CommonFunctions.GetTimeOrDateTime(Zeitbuchung.Bis, Zeitbuchung.Von)) : AppResources.ZeitdatenJetzt;
        public string Dauer { get { return $"{(int)DauerDuration.TotalHours}:{DauerDuration.Minutes:D2} h"; } }
        /// <summary>
        /// Recomputed on each read, so an open booking's duration grows with the current time.
        /// </summary>
        public TimeSpan DauerDuration
        {
            get
            {
                return Zeitbuchung.Bis.HasValue
                    ? (CommonFunctions.CutSeconds(Zeitbuchung.Bis.Value.ToDateTimeUtc()) - CommonFunctions.CutSeconds(Zeitbuchung.Von.ToDateTimeUtc()))
                    : (CommonFunctions.CutSeconds(CommonFunctions.GetNow().ToDateTimeUtc()) - CommonFunctions.CutSeconds(Zeitbuchung.Von.ToDateTimeUtc()));
            }
        }
        public string Leistungsbezeichnung => Zeitbuchung.Leistungsbezeichnung;
        public LeistungId LeistungId => Zeitbuchung.LeistungsId;
        public string Auftragsbezeichnung => Zeitbuchung.Auftragsbezeichnung;
        public string Handauftragsbezeichnung => Zeitbuchung.Handauftragsbezeichnung;
        public AuftragId? AuftragId => Zeitbuchung.AuftragsId;
        public Guid? HandauftragsId => Zeitbuchung.HandauftragsId;
        public string Ordnerbezeichnung => Zeitbuchung.Ordnerpfad;
        public bool HatBemerkung => !string.IsNullOrEmpty(Bemerkung);
        public RessourceId MitarbeiterId => Zeitbuchung.MitarbeiterId;
        public string Bemerkung { get; set; }
        public IZeitbuchung Zeitbuchung { get; set; }

        public Maybe<IClosedLocalDateTimeInterval> Zeitraum
        {
            get
            {
                var vonLocal = Zeitbuchung.Von.LocalDateTime;
                // An open booking gets the local date-time of DateTime.MinValue as its end before
                // the interval is created.
                var bisLocal = Zeitbuchung.Bis?.LocalDateTime ?? NodaTime.LocalDateTime.FromDateTime(DateTime.MinValue);
                var interval = ClosedLocalDateTimeInterval.Create(vonLocal, bisLocal);
                return interval;
            }
        }

        /// <summary>
        /// Splits the booking's interval per day and builds one form row per part, numbered
        /// consecutively from posNr + 1. The interval is unwrapped with UnsafeGet.
        /// </summary>
        public IReadOnlyCollection<FormularZeitenzeileEditModel> GesplitetZeitenzeileFuerFormular(
            IReadOnlyCollection<FormularMitarbeiterModel> maList,
            IReadOnlyCollection<LeistungId> pausenIds,
            int posNr)
        {
            var splitZeitbuchung = Zeitraum.UnsafeGet().SplitDaily();

            var result = new List<FormularZeitenzeileEditModel>();
            // Parts come latest day first, then by start within a day. If the split yields
            // 22:00–00:00 on day one and 00:00–02:00 on day two, with posNr 3 the day-two part
            // gets 4 and the day-one part gets 5.
            foreach (var splitIntervall in splitZeitbuchung.ToList().OrderByDescending(z => z.Item1).ThenBy(z => z.Item2.Von))
            {
                var datum = splitIntervall.Item1;
                var von = splitIntervall.Item2.Von;
                var bis = splitIntervall.Item2.Bis;
                // A part ending at 00:00 is measured to the midnight after datum, so 22:00–00:00
                // gives 2 hours rather than minus 22.
                var pause = bis == new NodaTime.LocalTime(0, 0)
                    ? NodaTime.Period.Between(datum + von, datum.PlusDays(1) + bis)
                    : NodaTime.Period.Between(datum + von, datum + bis);

                // posNr is a value parameter, so the caller's counter does not advance.
                posNr = posNr + 1;
                // The part's length goes into Pause for a break Leistung and into Dauer otherwise,
                // with Period.Zero in the other field. A null remark becomes an empty string.
                result.Add(new FormularZeitenzeileEditModel
                {
                    ZeitbuchungsId = Id,
                    Mitarbeiter = maList.ToList(),
                    Bis = CommonFunctions.CutSeconds(bis),
                    Datum = datum,
                    Pause = pausenIds.Contains(LeistungId) ? pause : NodaTime.Period.Zero,
                    Von = CommonFunctions.CutSeconds(von),
                    Dauer = pausenIds.Contains(LeistungId) ? NodaTime.Period.Zero : pause,
                    Leistung = Leistungsbezeichnung,
                    Bemerkung = !string.IsNullOrEmpty(Bemerkung) ? Bemerkung : "",
                    PosNr = posNr
                });
            }

            return result;
        }

        // Behaviour / Functions
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isChecked;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Immutable pair of a booking id and its check flag.
    /// </summary>
    public class OldCheckedState
    {
        public int Id { get; }
        public bool IsChecked { get; }

        public OldCheckedState(int id, bool isChecked)
        {
            Id = id;
            IsChecked = isChecked;
        }
    }
}
