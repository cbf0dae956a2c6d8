using Fentetor.Utils.Extensions;
using NodaTime;
using NodaTime.Extensions;
using RecurrenceCalculator;
using System.Collections.Generic;
using System.Linq;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Checks a pattern, expands it into dates and removes deleted occurrences.
    /// </summary>
    public sealed class SerialAppointmentHelper
    {
        private readonly AppointmentItem _appointmentItem;

        public SerialAppointmentHelper(AppointmentItem item)
        {
            _appointmentItem = item;
        }

        public bool IsPatternValid(IRecurrence recurrence)
        {
            // The calculator reports problems as text; only an empty string counts as valid.
            return new Calculator().ValidateRecurrence(recurrence).Equals(string.Empty);
        }

        public IReadOnlyCollection<LocalDateTime> AllSeries(IRecurrence recurrence)
        {
            // An invalid pattern yields an empty list instead of throwing.
            return IsPatternValid(recurrence)
                    ? CleanTombStones(new Calculator().CalculateOccurrences(recurrence)
                        .Select(c => c.ToLocalDateTime()).ToListReadOnly(), _appointmentItem.TombStones)
                    : new List<LocalDateTime>() ; 
        }

        /// <summary>
        /// Tombstones are 1-based positions in the full series, e.g. tombstone 2 removes the second
        /// date; null tombstones leave the range unchanged.
        /// </summary>
        internal static IReadOnlyCollection<LocalDateTime> CleanTombStones (IReadOnlyCollection<LocalDateTime> range, IReadOnlyCollection<int> tombstones)
        {
            if (tombstones == null)
            {
                return range;
            }

            var exist = new List<LocalDateTime>();

            range.ForAll(q =>
            {
                // IndexOf returns the first match, so duplicate dates share the position of the
                // first one and are removed or kept together.
                if (!tombstones.Contains(range.ToList().IndexOf(q) + 1))
                {
                    exist.Add(q);   
                }
            });
            return exist;
        }
    }
}
