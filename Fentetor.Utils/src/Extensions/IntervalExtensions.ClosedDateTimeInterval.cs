using System;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Intervals.Specialized.Native;
using JetBrains.Annotations;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extensions for <see cref="IClosedDateTimeInterval"/> implementations.
    /// </summary>
    public static partial class IntervalExtensions
    {
        #region IClosedDateTimeInterval

        /// <summary>
        /// Indicates whether both given timestamps yield a valid <see cref="IClosedDateTimeInterval"/> by value.
        /// </summary>
        /// <param name="von"><c>Valid from</c> timestamp (<c>inclusive</c>).</param>
        /// <param name="bis"><c>Valid to</c> timestamp (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(this DateTime von, DateTime bis) {
            // Equal timestamps are invalid, so an empty interval is rejected.
            return von < bis;
        }

        /// <summary>
        /// Gets the duration between the <paramref name="this"/> <see cref="IClosedDateTimeInterval"/>'s 
        /// <see cref="IClosedDateTimeInterval.Von"/> and <see cref="IClosedDateTimeInterval.Bis"/>.
        /// </summary>
        /// <param name="this">The interval.</param>
        [Pure]
        [NotNull]
        public static Duration Dauer([NotNull] this IClosedDateTimeInterval @this) {
            // Both timestamps are taken as local date-times, so their DateTimeKind and any time
            // zone offset are ignored.
            return NodaTime.Extensions.DateTimeExtensions.ToLocalDateTime(@this.Von)
                .DurationTo(NodaTime.Extensions.DateTimeExtensions.ToLocalDateTime(@this.Bis));
        }

        /// <summary>
        /// Indicates whether the <see cref="IClosedDateTimeInterval"/> covers the given <paramref name="timestamp"/>
        /// in a standard way, i.e. it is <c>inclusive</c> for <see cref="IClosedDateTimeInterval.Von"/>
        /// and <c>exclusive</c> for <see cref="IClosedDateTimeInterval.Bis"/>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="timestamp">The timestamp to look for.</param>
        [Pure]
        public static bool Contains([NotNull] this IClosedDateTimeInterval @this, DateTime timestamp) {
            // Half-open: a timestamp equal to Bis lies outside.
            return @this.Von <= timestamp && timestamp < @this.Bis;
        }

        /// <summary>
        /// Indicates whether the <see cref="IClosedDateTimeInterval"/> covers the given <paramref name="timestamp"/>
        /// in a less standard way, i.e. both <see cref="IClosedDateTimeInterval.Von"/> and
        /// <see cref="IClosedDateTimeInterval.Bis"/> are considered <c>inclusive</c>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="timestamp">The timestamp to look for.</param>
        [Pure]
        public static bool ContainsInclusiveBis(
            [NotNull] this IClosedDateTimeInterval @this, 
            DateTime timestamp) 
        {
            return @this.Von <= timestamp && timestamp <= @this.Bis;
        }

        /// <summary>
        /// Indicates whether the <see cref="IClosedDateTimeInterval"/> covers the given <paramref name="timestamp"/>
        /// in a non-standard way, i.e. both <see cref="IClosedDateTimeInterval.Von"/> and
        /// <see cref="IClosedDateTimeInterval.Bis"/> are considered <c>exclusive</c>.
        /// </summary>
        /// <param name="this">The interval.</param>
        /// <param name="timestamp">The timestamp to look for.</param>
        [Pure]
        public static bool ContainsExclusiveVon(
            [NotNull] this IClosedDateTimeInterval @this,
            DateTime timestamp) 
        {
            // Exclusive at both ends: timestamps equal to Von or Bis lie outside.
            return @this.Von < timestamp && timestamp < @this.Bis;
        }

        /// <summary>
        /// Indicates whether the <paramref name="this"/> <see cref="IClosedDateTimeInterval"/> fully contains
        /// the <paramref name="other"/> <see cref="IClosedDateTimeInterval"/>.
        /// </summary>
        /// <param name="this">The containing interval.</param>
        /// <param name="other">The contained interval.</param>
        [Pure]
        public static bool Contains(
            [NotNull] this IClosedDateTimeInterval @this, 
            [NotNull] IClosedDateTimeInterval other) 
        {
            // Equal intervals contain each other.
            return @this.Von <= other.Von 
                && other.Bis <= @this.Bis;
        }

        /// <summary>
        /// Indicates whether the <paramref name="this"/> <see cref="IClosedDateTimeInterval"/> and the
        /// <paramref name="other"/> <see cref="IClosedDateTimeInterval"/> intersect.
        /// </summary>
        /// <remarks>
        /// Note that we have to explictly provide all three checks, since there would be
        /// two ways of representation if we choose the implicit version:
        /// [a[b]c) and [a[c)...b
        /// </remarks>
        /// <param name="this">The first interval.</param>
        /// <param name="other">The second interval.</param>
        [Pure]
        public static bool Intersects(
            [NotNull] this IClosedDateTimeInterval @this, 
            [NotNull] IClosedDateTimeInterval other) 
        {
            // First check: other starts inside this. Second: other ends strictly inside this, the
            // exclusive Von keeping a touching end from counting. Third: other covers this
            // entirely.
            return @this.Contains(other.Von) 
                || @this.ContainsExclusiveVon(other.Bis) 
                || other.Contains(@this);
        }

        /// <summary>
        /// Indicates whether both given timestamps yield a valid interval by value, where a missing
        /// timestamp denotes an open end.
        /// </summary>
        /// <param name="von"><c>Valid from</c> timestamp (<c>inclusive</c>).</param>
        /// <param name="bis"><c>Valid to</c> timestamp (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(DateTime? von, DateTime? bis) {
            // Either missing end counts as open, so the pair is valid; only two present values are
            // compared.
            return !von.HasValue || !bis.HasValue || IsValidInterval(von.GetValueOrDefault(), bis.GetValueOrDefault());
        }

        /// <summary>
        /// Indicates whether both given timestamps yield a valid interval by value, where a missing
        /// <paramref name="bis"/> denotes an open end.
        /// </summary>
        /// <param name="von"><c>Valid from</c> timestamp (<c>inclusive</c>).</param>
        /// <param name="bis"><c>Valid to</c> timestamp (<c>exclusive</c>).</param>
        [Pure]
        public static bool IsValidInterval(DateTime von, DateTime? bis) {
            // A present Bis equal to Von is invalid.
            return !bis.HasValue || von < bis.Value;
        }

        #endregion
    }
}
