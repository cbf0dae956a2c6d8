/*
 * Immutable pair of local times, stored without any check of their order, plus a shared AllDay
 * instance that runs from midnight to midnight.
 */
namespace Fentetor.Utils.Intervals.Specialized.NodaTime
{
    using global::Fentetor.Utils.Extensions;
    using global::NodaTime;

    public sealed class ClosedLocalTimeInterval : IClosedLocalTimeInterval
    {
        private ClosedLocalTimeInterval(LocalTime von, LocalTime bis)
        {
            this.Von = von;
            this.Bis = bis;
        }

        public LocalTime Von { get; }

        public LocalTime Bis { get; }

        public static readonly IClosedLocalTimeInterval AllDay = new ClosedLocalTimeInterval(LocalTime.Midnight, LocalTime.Midnight);

        public static IClosedLocalTimeInterval Create(LocalTime von, LocalTime bis)
            => new ClosedLocalTimeInterval(von, bis);

        /// <summary>
        /// For an interval that IsAllDay accepts, the text is "Ganzer Tag", with "ab" and the start
        /// time added when the start is not midnight; other intervals print both bounds.
        /// </summary>
        public override string ToString()
            => this.IsAllDay()
            ? this.Von != LocalTime.Midnight 
                ? $"Ganzer Tag ab {this.Von}"
                : "Ganzer Tag"
            : $"{this.Von} - {this.Bis}";
    }
}
