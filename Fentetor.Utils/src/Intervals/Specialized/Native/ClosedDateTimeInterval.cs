/*
 * Immutable closed interval of two DateTime values whose bounds must pass IsValidInterval. Create
 * reports an invalid pair as an empty Maybe, while CreateOrThrow and the private constructor throw
 * ArgumentOutOfRangeException with both bounds in the message.
 */
namespace Fentetor.Utils.Intervals.Specialized.Native
{
    using System;
    using global::Fentetor.Utils.Containers;
    using global::Fentetor.Utils.Extensions;

    public sealed class ClosedDateTimeInterval : IClosedDateTimeInterval
    {
        private ClosedDateTimeInterval(DateTime von, DateTime bis)
        {
            if (!von.IsValidInterval(bis))
            {
                throw new ArgumentOutOfRangeException(nameof(bis), $"Ungültiger Zeitraum: {von} - {bis}");
            }

            this.Von = von;
            this.Bis = bis;
        }

        public DateTime Von { get; }

        public  DateTime Bis { get; }

        /// <summary>
        /// Validity is checked before construction, so the constructor's own check cannot throw on
        /// this path.
        /// </summary>
        public static Maybe<IClosedDateTimeInterval> Create(DateTime von, DateTime bis)
            => von.IsValidInterval(bis)
                ? new ClosedDateTimeInterval(von, bis)
                : Maybe.None<IClosedDateTimeInterval>();

        public static IClosedDateTimeInterval CreateOrThrow(DateTime von, DateTime bis)
            => new ClosedDateTimeInterval(von, bis);

        public override string ToString()
            => $"{this.Von} - {this.Bis}";
    }
}
