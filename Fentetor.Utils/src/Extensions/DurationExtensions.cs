using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    ///     Class containing extension methods related to <see cref="Duration" /> and Fentetor's
    ///     extensions for checked and monadic access.
    /// </summary>
    public static class DurationExtensions
    {
        /// <summary>
        ///     Returns a <see cref="Duration" /> which is the absolute value of the given <paramref name="this" />.
        /// </summary>
        /// <param name="this">The duration.</param>
        /// <returns>The absolute value of given <paramref name="this" />.</returns>
        public static Duration Abs(this Duration @this)
        {
            // Durations less than zero are negated, while zero and positive durations are returned
            // unchanged.
            return @this < Duration.Zero ? -@this : @this;
        }

        /// <summary>
        ///     Promises that the given duration is greater than zero.
        /// </summary>
        /// <param name="this">The duration.</param>
        /// <returns>The positive duration if true was the case...</returns>
        public static Maybe<Duration> EnsureGreaterZero(this Duration @this)
        {
            // Zero fails this check, so only strictly positive durations give a value.
            return @this.Ensure(d => (Duration.Zero < d));
        }

        /// <summary>
        ///     Promises that the given duration is non zero.
        /// </summary>
        /// <param name="this">The duration.</param>
        /// <returns>The duration, if it was unequal to zero.</returns>
        public static Maybe<Duration> EnsureNonZero(this Duration @this)
        {
            // Negative durations pass here, so the result may still need Abs before it is used as
            // a length.
            return @this.Ensure(d => (Duration.Zero != d));
        }
    }
}
