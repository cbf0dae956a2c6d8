/*
 * The same interval shapes over NodaTime dates, times and date-times, where a missing bound is
 * expressed as a Maybe instead of null. The ongoing date-time interval has only a start, Von.
 * Closed shapes require both bounds.
 */
using NodaTime;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Intervals.Specialized.NodaTime {
    public interface IClosedLocalDateInterval {
        LocalDate Von { get; }
        LocalDate Bis { get; }
    }

    public interface IClosedLocalDateTimeInterval {
        LocalDateTime Von { get; }
        LocalDateTime Bis { get; }
    }

    public interface IClosedLocalTimeInterval {
        LocalTime Von { get; }
        LocalTime Bis { get; }
    }

    public interface IOngoingLocalDateTimeInterval {
        LocalDateTime Von { get; }
    }

    public interface IOpenEndLocalDateInterval {
        LocalDate Von { get; }
        Maybe<LocalDate> Bis { get; }
    }

    public interface IOpenLocalDateInterval {
        Maybe<LocalDate> Von { get; }
        Maybe<LocalDate> Bis { get; }
    }
}
