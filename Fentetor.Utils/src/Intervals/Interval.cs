using System;

namespace Fentetor.Utils.Intervals
{
    /// <summary>
    /// An interval from <see cref="From"/> to <see cref="To"/>.
    /// </summary>
    public sealed class Interval<T>
        : IInterval<T>
        where T : IComparable<T>
    {
        /// <summary>
        /// Internal: instances are created only inside this assembly, and no ordering of From and
        /// To is enforced here.
        /// </summary>
        internal Interval(T from, T to)
        {
            From = from;
            To = to;
        }

        public T From { get; }
        public T To { get; }
    }
}
