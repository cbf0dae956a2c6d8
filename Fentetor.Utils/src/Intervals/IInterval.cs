/*
 * A generic interval with From and To bounds, and a calendar month given by its first day, month,
 * year and date range.
 */
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.Utils.Intervals {
    public interface IInterval<out T> {
        T From { get; }

        T To { get; }
    }

    public interface IMonth : System.IEquatable<IMonth> {
        FirstDayOfMonth FirstOfMonth { get; }

        int Month { get; }

        int Year { get; }

        IInterval<LocalDate> Zeitraum { get; }
    }
}
