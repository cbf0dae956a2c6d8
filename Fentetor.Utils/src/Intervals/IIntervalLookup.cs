/*
 * A map from key intervals, enumerated as (from, to) tuples, to values. Insert returns an optional
 * new lookup. Lookup finds a value either at a point or through a comparison callback. LookupRange
 * projects matches onto another key type through compare, convert and createInterval.
 */
using System.Collections.Generic;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Intervals {
    public interface IIntervalLookup<TKey, TValue> : IEnumerable<KeyValuePair<System.Tuple<TKey,TKey>, TValue>>  where TKey : System.IComparable<TKey> {
        Maybe<IIntervalLookup<TKey, TValue>> Insert(TKey from, TKey to, TValue value);

        Maybe<TValue> Lookup(TKey at);

        Maybe<TValue> Lookup(System.Func<TKey, Ordering> compare);

        IEnumerable<TInterval> LookupRange<TInterval, TExtraKey>(TExtraKey from, TExtraKey to, System.Func<TExtraKey, TKey, Ordering> compare, System.Func<TKey, TExtraKey> convert, System.Func<TExtraKey, TExtraKey, TValue, TInterval> createInterval);
    }
}
