/*
 * Maps half-open key ranges [from, to) to values in an immutable list of buckets that stays sorted
 * by position and has no overlaps. Insert never changes the current instance. It returns a new
 * list with the bucket placed in order, or None when the range is empty, reversed or overlapping.
 * Lookup scans the buckets for the one that holds a key, or for one that satisfies a caller
 * comparison. LookupRange clips each bucket to a range in another key type. Enumeration yields
 * each range as a (from, to) tuple together with its value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Intervals
{
    using Containers;

    public sealed class IntervalList<TKey, TValue> : IIntervalLookup<TKey, TValue> where TKey : IComparable<TKey>
    {
        /// <summary>
        /// This shared instance holds no buckets and is the starting point for building lists
        /// through repeated Insert calls.
        /// </summary>
        public static readonly IIntervalLookup<TKey, TValue> Empty = new IntervalList<TKey, TValue>();

        private readonly ImmutableList<Bucket> _buckets;

        private IntervalList()
            : this(ImmutableList<Bucket>.Empty)
        {
        }

        private IntervalList(ImmutableList<Bucket> buckets)
        {
            _buckets = buckets;
        }

        public Maybe<IIntervalLookup<TKey, TValue>> Insert(TKey from, TKey to, TValue value)
        {
            from.NotNull(nameof(from));
            to.NotNull(nameof(to));
            value.NotNull(nameof(value));

            // Ranges where from is not below to are rejected, so a bucket always covers at least
            // one key.
            if (from.CompareTo(to) >= 0)
                return Maybe.None();

            var bucket = new Bucket(from, to, value);

            // The loop skips buckets that end at or before the new start, then tests only the
            // first bucket that does not. Example: with [1,3) and [5,8), inserting [3,5) skips
            // [1,3), finds no overlap with [5,8) and goes in at index 1, while [4,6) overlaps
            // [5,8) and gives None. Later buckets start at or after that bucket's end, so they
            // cannot overlap either.
            foreach (var indexedBucket in _buckets.Indexed())
            {
                if (indexedBucket.Value.Precedes(bucket))
                    continue;

                if (indexedBucket.Value.Overlaps(from, to))
                    return Maybe.None();

                return new IntervalList<TKey, TValue>(_buckets.Insert(indexedBucket.Index, bucket));
            }

            // This is reached when every bucket precedes the new one, including when the list is
            // empty, so the new bucket goes last.
            return new IntervalList<TKey, TValue>(_buckets.Add(bucket));
        }

        public Maybe<TValue> Lookup(TKey at)
        {
            at.NotNull(nameof(at));

            // Because the buckets never overlap, at most one bucket can contain the key.
            Maybe<Bucket> maybeBucket = _buckets.MaybeFirst(bucket => bucket.ContainsKey(at));
            return maybeBucket.Select(bucket => bucket.Value);
        }

        public Maybe<TValue> Lookup(Func<TKey, Ordering> compare)
        {
            compare.NotNull(nameof(compare));

            // A bucket matches when compare gives anything but GreaterThan for its start and
            // LowerThan for its end.
            Maybe<Bucket> maybeBucket = _buckets.MaybeFirst(bucket => bucket.ContainsComparing(compare));
            return maybeBucket.Select(bucket => bucket.Value);
        }

        /// <summary>
        /// Each bucket is clipped to the from/to range. A bucket yields an interval only when both
        /// its start and its end exist. The method is a lazy iterator, so the work runs only while
        /// the result is enumerated.
        /// </summary>
        public IEnumerable<TInterval> LookupRange<TInterval, TExtraKey>(TExtraKey from, TExtraKey to,
                                                                        Func<TExtraKey, TKey, Ordering> compare,
                                                                        Func<TKey, TExtraKey> convert,
                                                                        Func<TExtraKey, TExtraKey, TValue, TInterval> createInterval)
        {
            foreach (Bucket bucket in _buckets)
            {
                // Example with identity convert: the bucket [10,20) and a range from 5 to 15 give
                // a start of 10 and an end of 15. A range from 25 to 30 has no start, so the
                // bucket is skipped.
                Maybe<TInterval> createdBucket = bucket.GetStart(from, compare, convert)
                                                        .SelectMany(start => bucket.GetEnd(to, compare, convert),
                                                                    (start, end) => createInterval(start, end, bucket.Value));

                TInterval interval;
                if (createdBucket.TryGet(out interval))
                    yield return interval;
            }
        }

        public IEnumerator<KeyValuePair<Tuple<TKey, TKey>, TValue>> GetEnumerator()
        {
            return _buckets.Select(b => new KeyValuePair<Tuple<TKey, TKey>, TValue>(b.ToTuple(), b.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Holds one half-open range and its value. Its predicates use the same rule throughout:
        /// the start is included and the end is excluded.
        /// </summary>
        private struct Bucket
        {
            private readonly TKey _from;
            private readonly TKey _to;
            internal readonly TValue Value;

            internal Bucket(TKey from, TKey to, TValue value)
            {
                _from = from;
                _to = to;
                Value = value;
            }

            internal Boolean ContainsKey(TKey key)
            {
                TKey a = _from;
                return a.CompareTo(key) <= 0 && key.CompareTo(_to) < 0;
            }

            private Boolean ContainsToKey(TKey to)
            {
                TKey a = _from;
                return a.CompareTo(to) < 0 && to.CompareTo(this._to) < 0;
            }

            internal Boolean Overlaps(TKey from, TKey to)
            {
                TKey a = _from;
                return a.CompareTo(to) < 0 && from.CompareTo(_to) < 0;
            }

            /// <summary>
            /// There is no start unless the key lies below the bucket end. Otherwise the later of
            /// the key and the converted bucket start is used.
            /// </summary>
            internal Maybe<TExtraKey> GetStart<TExtraKey>(TExtraKey key, Func<TExtraKey, TKey, Ordering> compare,
                                                          Func<TKey, TExtraKey> convert)
            {
                if (compare(key, _to) != Ordering.LowerThan)
                    return Maybe.None();
                return compare(key, _from) == Ordering.LowerThan ? convert(_from) : key;
            }

            /// <summary>
            /// There is no end unless the key lies above the bucket start. Otherwise the earlier of
            /// the key and the converted bucket end is used.
            /// </summary>
            internal Maybe<TExtraKey> GetEnd<TExtraKey>(TExtraKey key, Func<TExtraKey, TKey, Ordering> compare,
                                                        Func<TKey, TExtraKey> convert)
            {
                if (compare(key, _from) != Ordering.GreaterThan)
                    return Maybe.None();
                return compare(key, _to) == Ordering.GreaterThan ? convert(_to) : key;
            }

            internal Boolean ContainsComparing(Func<TKey, Ordering> compare)
            {
                return compare(_from) != Ordering.GreaterThan && compare(_to) == Ordering.LowerThan;
            }

            /// <summary>
            /// Touching ranges count as preceding, so [1,3) precedes [3,5) and the two can sit side
            /// by side.
            /// </summary>
            internal Boolean Precedes(Bucket other)
            {
                TKey a = _to;
                return a.CompareTo(other._from) <= 0;
            }

            internal Tuple<TKey, TKey> ToTuple()
            {
                return Tuple.Create(_from, _to);
            }
        }
    }
}
