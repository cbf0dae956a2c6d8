/*
 * Interval with a start and no end, printed as the start followed by -∞; the start is stored
 * without any check.
 */
namespace Fentetor.Utils.Intervals.Specialized.NodaTime
{
    using global::NodaTime;

    public sealed class OngoingLocalDateTimeInterval : IOngoingLocalDateTimeInterval
    {
        public OngoingLocalDateTimeInterval(
            LocalDateTime von)
        {
            this.Von = von;
        }

        public LocalDateTime Von { get; }

        public override string ToString()
            => $"{this.Von}-∞";
    }
}
