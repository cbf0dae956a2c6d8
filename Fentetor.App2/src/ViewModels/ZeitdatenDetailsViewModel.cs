/*
 * Summarises one day's bookings for display. It gives the span from the earliest start to the end
 * of the last-starting booking, plus the summed working, break and unpaid times as "h:mm h" texts.
 * Assigning Zeitbuchungen recomputes all of these, so both id lists must already be set, which is
 * why the constructor stores them first. Every change notification is posted to the UI thread and
 * reaches handlers only after the setter has returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Functions;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenDetailsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Leistung ids counted as unpaid work. An id that is also in _pausenleistungen counts as
        /// break only.
        /// </summary>
        private readonly List<int> _unbezahlteLeistungenIds;

        private DateTime _tag;

        private IReadOnlyCollection<IZeitbuchung> _zeitbuchungen;

        private string _vonText;

        private string _bisText;

        private string _arbeitszeitText;

        private string _pausenzeitText;

        private string _unbezahlteArbeitszeitText;

        private readonly List<int> _pausenleistungen;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime Tag
        {
            get
            {
                return _tag;
            }

            private set
            {
                _tag = value;
                // Abbreviated weekday name of the current culture, followed by the short date
                // pattern.
                TagString = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(_tag.DayOfWeek) + ", " + _tag.ToString("d");

                OnPropertyChanged(nameof(Tag));
                OnPropertyChanged(nameof(TagString));
            }
        }

        public string TagString { get; private set; }

        /// <summary>
        /// Leaves both id lists null and Zeitbuchungen unset, so its texts stay null.
        /// </summary>
        public ZeitdatenDetailsViewModel()
        {
        }

        public ZeitdatenDetailsViewModel(DateTime tag, IReadOnlyCollection<IZeitbuchung> zeitbuchungen, List<int> pausenleistungen, List<int> unbezahlteLeistungenIds)
        {
            _unbezahlteLeistungenIds = unbezahlteLeistungenIds;
            Tag = tag;
            _pausenleistungen = pausenleistungen;
            Zeitbuchungen = zeitbuchungen;
        }

        public IReadOnlyCollection<IZeitbuchung> Zeitbuchungen
        {
            get
            {
                return _zeitbuchungen;
            }

            set
            {
                _zeitbuchungen = value;

                // Ordered by start instant, so bookings with different offsets compare correctly.
                // The collection must not be empty, because First and Last are read.
                var buchungen = _zeitbuchungen.OrderBy(z => z.Von, ZonedDateTime.Comparer.Instant).ToList();

                var von = buchungen.First().Von;
                // The end comes from the booking that starts last, not from the largest end among
                // all bookings.
                var bis = buchungen.Last().Bis;

                // If the last booking is still open, the start is formatted relative to the
                // current time and the end shows the ZeitdatenLaufenderTag text.
                VonText = String.Format(
                    AppResources.ZeitAnzeige,
                    bis.HasValue ? CommonFunctions.GetTimeOrDateTime(von, bis) : CommonFunctions.GetTimeOrDateTime(von, CommonFunctions.GetNow()));
                BisText = bis.HasValue ? string.Format(AppResources.ZeitAnzeige, CommonFunctions.GetTimeOrDateTime(bis, von)) : AppResources.ZeitdatenLaufenderTag;

                SetArbeitsUndPausenZeit(buchungen);

                OnPropertyChanged(nameof(Zeitbuchungen));
            }
        }

        public String VonText
        {
            get
            {
                return _vonText;
            }

            private set
            {
                _vonText = value;
                OnPropertyChanged(nameof(VonText));
            }
        }

        public String BisText
        {
            get
            {
                return _bisText;
            }

            private set
            {
                _bisText = value;
                OnPropertyChanged(nameof(BisText));
            }
        }

        public String ArbeitszeitText
        {
            get { return _arbeitszeitText; }

            private set
            {
                _arbeitszeitText = value;
                OnPropertyChanged(nameof(ArbeitszeitText));
            }
        }

        public String PausenzeitText
        {
            get { return _pausenzeitText; }

            private set
            {
                _pausenzeitText = value;
                OnPropertyChanged(nameof(PausenzeitText));
            }
        }

        public String UnbezahlteArbeitszeitText
        {
            get { return _unbezahlteArbeitszeitText; }

            private set
            {
                _unbezahlteArbeitszeitText = value;
                OnPropertyChanged(nameof(UnbezahlteArbeitszeitText));
            }
        }

        private void SetArbeitsUndPausenZeit(List<IZeitbuchung> zeitbuchungen)
        {
            // Captured once, so every open booking in all three sums is measured to the same
            // instant.
            var now = CommonFunctions.GetNow();
            var arbeitssumme = new TimeSpan();
            // Work is every booking whose Leistung is in neither list, and each booking must have
            // a LeistungsId value. Both ends pass through CutSeconds before subtracting, and open
            // bookings run to now.
            zeitbuchungen.Where(z => !_pausenleistungen.Contains(z.LeistungsId.Value) && !_unbezahlteLeistungenIds.Contains(z.LeistungsId.Value)).ToList().ForEach(pb =>
            {
                arbeitssumme = pb.Bis.HasValue
                    ? arbeitssumme.Add(CommonFunctions.CutSeconds(pb.Bis.Value.ToDateTimeUtc()) - CommonFunctions.CutSeconds(pb.Von.ToDateTimeUtc()))
                    : arbeitssumme.Add(CommonFunctions.CutSeconds(now.ToDateTimeUtc()) - CommonFunctions.CutSeconds(pb.Von.ToDateTimeUtc()));
            });

            var pausensumme = new TimeSpan();
            // Breaks include ids that are also in the unpaid list.
            zeitbuchungen.Where(z => _pausenleistungen.Contains(z.LeistungsId.Value)).ToList().ForEach(pb =>
            {
                pausensumme = pb.Bis.HasValue
                    ? pausensumme.Add(CommonFunctions.CutSeconds(pb.Bis.Value.ToDateTimeUtc()) - CommonFunctions.CutSeconds(pb.Von.ToDateTimeUtc()))
                    : pausensumme.Add(CommonFunctions.CutSeconds(now.ToDateTimeUtc()) - CommonFunctions.CutSeconds(pb.Von.ToDateTimeUtc()));
            });

            var unbezahltsumme = new TimeSpan();
            // Unpaid excludes break ids, so no booking is counted in two sums.
            zeitbuchungen.Where(z => _unbezahlteLeistungenIds.Contains(z.LeistungsId.Value) && !_pausenleistungen.Contains(z.LeistungsId.Value)).ToList().ForEach(ub =>
            {
                unbezahltsumme = ub.Bis.HasValue
                    ? unbezahltsumme.Add(CommonFunctions.CutSeconds(ub.Bis.Value.ToDateTimeUtc()) - CommonFunctions.CutSeconds(ub.Von.ToDateTimeUtc()))
                    : unbezahltsumme.Add(CommonFunctions.CutSeconds(now.ToDateTimeUtc()) - CommonFunctions.CutSeconds(ub.Von.ToDateTimeUtc()));
            });

            // The unpaid text is empty when its sum is zero, while break and work always show a
            // value. For example, 0 minutes gives "0:00 h" and 90 minutes gives "1:30 h".
            UnbezahlteArbeitszeitText = unbezahltsumme.Ticks > 0 ? $"{(int)unbezahltsumme.TotalHours}:{unbezahltsumme.Minutes:D2} h" : "";
            PausenzeitText = $"{(int)pausensumme.TotalHours}:{pausensumme.Minutes:D2} h";
            ArbeitszeitText = $"{(int)arbeitssumme.TotalHours}:{arbeitssumme.Minutes:D2} h";
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Posted to the main thread, so handlers run after the setter returns. The property
            // name is captured by the closure.
            Device.BeginInvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }
    }
}
