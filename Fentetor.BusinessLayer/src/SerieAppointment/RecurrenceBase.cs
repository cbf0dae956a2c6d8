using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    //stellt die Grund-Standart Eigenschaften für einen Serientermin
    public sealed class RecurrenceBase
    {
        //initializiert die Basis Eigenschaften Startdatum, Anzahl Wiederholungen, Verfallsdatum
        public RecurrenceBase(LocalDateTime startDate, int? occurrences, Maybe<LocalDateTime> endDate)
        {
            // Occurrences and EndDate are kept as given; RecurrenceBaseCreator fills EndDate only
            // when no positive count exists.
            StartDate = startDate;
            Occurrences = occurrences;
            EndDate = endDate;
        }

        public LocalDateTime StartDate { get; }
        public int? Occurrences { get; }
        public Maybe<LocalDateTime> EndDate { get; }
    }
}
