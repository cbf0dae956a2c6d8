using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    ///     Class containing extension methods related to <see cref="Dictionary{TKey,TValue}" />.
    /// </summary>
    public static class DictionaryExtensions
    {
        #region Public Methods

        /// <summary>
        ///     Gets the value for a <paramref name="keyObj" /> or default value, if there was no such entry.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dict">The dict.</param>
        /// <param name="keyObj">The key.</param>
        /// <param name="defVal">The default value</param>
        /// <returns>
        ///     The value for <paramref name="keyObj" /> if it was found. <paramref name="defVal" />, if no entry for
        ///     <paramref name="keyObj" /> was found.
        /// </returns>
        public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey keyObj, TValue defVal)
        {
            Check.NotNull(dict, "dict");
            TValue value;
            // The fallback is returned only when the key is absent. A present key whose stored
            // value is null or default is returned as is.
            if (dict.TryGetValue(keyObj, out value))
            {
                return value;
            }
            return defVal;
        }

        /// <summary>
        ///     Gets the value for a <paramref name="keyObj" /> or default value, if there was no such entry.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dict">The dict.</param>
        /// <param name="keyObj">The key.</param>
        /// <param name="defVal">The default value.</param>
        /// <returns>
        ///     The value for <paramref name="keyObj" /> if it was found. <paramref name="defVal" />, if no entry for
        ///     <paramref name="keyObj" /> was found.
        /// </returns>
        public static TValue GetOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict,
            TKey keyObj, TValue defVal)
        {
            Check.NotNull(dict, "dict");
            TValue value;
            if (dict.TryGetValue(keyObj, out value))
            {
                return value;
            }
            return defVal;
        }

        /// <summary>
        ///     Gets the value by the <paramref name="key" /> in the <paramref name="dict" /> or the default value, if no such
        ///     entry exists.
        /// </summary>
        /// <typeparam name="TKey">Type of the keys.</typeparam>
        /// <typeparam name="TValue">Type of the values.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        ///     The the value for given <paramref name="key" /> from <paramref name="dict" /> or the default value of
        ///     <typeparamref name="TValue" />, if no such
        ///     entry exists.
        /// </returns>
        [Obsolete]
        public static TValue? GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
            where TValue : struct
        {
            Check.NotNull(dict, "dict");
            TValue value;
            // On a miss, TryGetValue leaves value at default(TValue), so a missing key returns the
            // default (for example 0 for int) rather than failing.
            dict.TryGetValue(key, out value);
            // The value is implicitly wrapped, so the nullable result has a value both on a hit
            // and on a miss.
            return value;
        }

        /// <summary>
        ///     Gets the value by the <paramref name="key" /> in the <paramref name="dict" /> or the default value, if no such
        ///     entry exists.
        /// </summary>
        /// <typeparam name="TKey">Type of the keys.</typeparam>
        /// <typeparam name="TValue">Type of the values.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        ///     The the value for given <paramref name="key" /> from <paramref name="dict" /> or the default value of
        ///     <typeparamref name="TValue" />, if no such
        ///     entry exists.
        /// </returns>
        [Obsolete]
        public static TValue GetOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict, TKey key)
            where TValue : struct
        {
            Check.NotNull(dict, "dict");
            TValue value;
            // On a miss this returns default(TValue), so a stored default value cannot be told
            // apart from a missing key.
            dict.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        ///     Gets an entry from the dictionary by a key or inserts it, if no such entry exists. Insertion is
        ///     performed by the value provided by the factory method. <br />
        ///     This extension method is made to simplify logic cases where we would try to get an entry, then check if it's null
        ///     not found, then construct and insert a new one, if needed.
        /// </summary>
        /// <remarks>
        ///     This is a safe way of maintaining insert-if-not-present-then-get-anyway logic, as is present
        ///     in many places in code.
        /// </remarks>
        /// <typeparam name="TKey">Type of the dictionary key.</typeparam>
        /// <typeparam name="TValue">Type of the dictionary value.</typeparam>
        /// <param name="this">The dictionary itself.</param>
        /// <param name="key">The key of searched entry.</param>
        /// <param name="createInsert">The factory for initializing the value to insert.</param>
        /// <returns>The entry by the provided key. After the call is completed, the dictionary will contain that entry.</returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static TValue GetOrInsert<TKey, TValue>(this IDictionary<TKey, TValue> @this,
            TKey key, Func<TValue> createInsert)
        {
            Check.NotNull(@this, "this");
            Check.NotNull(key, "key");
            Check.NotNull(createInsert, "createInsert");

            TValue value;
            if (@this.TryGetValue(key, out value))
            {
                return value;
            }

            // The factory runs only on a miss. If it throws, nothing is inserted and the
            // dictionary stays unchanged.
            value = createInsert();
            // The indexer is used instead of Add. The key was just found missing, so this inserts
            // and does not overwrite.
            @this[key] = value;

            return value;
        }

        /// <summary>
        ///     Gets the value by <paramref name="key" /> from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns a none value.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dict">The dictionary from which to take the value.</param>
        /// <param name="key">The key by which the value is taken.</param>
        /// <returns>
        ///     The value by <paramref name="key" /> from <paramref name="dict" /> if it exists,
        ///     none otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        public static Maybe<TValue> GetMaybe<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            Check.NotNull(dict, "dict");
            TValue value;
            if (!dict.TryGetValue(key, out value))
            {
                return Maybe.None<TValue>();
            }
            return Maybe.Some(value);
        }

        /// <summary>
        ///     Gets the value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns a none value.
        /// </summary>
        /// <typeparam name="TKey">Type of the dictionary key.</typeparam>
        /// <typeparam name="TValue">Type of the dictionary value.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key by which to look for the entry.</param>
        /// <returns>
        ///     The value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns a none value.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static Maybe<TValue> GetMaybe<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict, TKey key)
        {
            Check.NotNull(dict, "dict");
            // Unlike the Dictionary overload above, this overload rejects a null key up front with
            // its own check.
            Check.NotNull(key, "key");

            TValue value;
            if (!dict.TryGetValue(key, out value))
            {
                return Maybe.None<TValue>();
            }
            return Maybe.Some(value);
        }

        /// <summary>
        ///     Gets the value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns a default instance of the <see cref="Nullable{T}" />.
        /// </summary>
        /// <typeparam name="TKey">Type of the dictionary key.</typeparam>
        /// <typeparam name="TValue">Type of the dictionary value.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key by which to look for the entry.</param>
        /// <returns>
        ///     The value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns a default instance of the <see cref="Nullable{T}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static TValue? GetNullable<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict, TKey key)
            where TValue : struct
        {
            Check.NotNull(dict, "dict");
            Check.NotNull(key, "key");

            TValue value;
            if (!dict.TryGetValue(key, out value))
            {
                // A missing key gives a nullable without a value, so an entry stored as a default
                // value is still distinguishable from an absent one.
                return null;
            }
            return value;
        }

        /// <summary>
        ///     Gets the value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns new instance of <see cref="List{T}" />.
        /// </summary>
        /// <typeparam name="TKey">Type of the dictionary key.</typeparam>
        /// <typeparam name="TValues">Type of the dictionary values enumerable.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key by which to look for the entry.</param>
        /// <returns>
        ///     The value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns new instance of <see cref="List{T}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static IReadOnlyCollection<TValues> GetOrEmpty<TKey, TValues>(
            this IReadOnlyDictionary<TKey, IReadOnlyCollection<TValues>> dict, TKey key)
        {
            Check.NotNull(dict, "dict");
            IReadOnlyCollection<TValues> values;
            if (!dict.TryGetValue(key, out values))
            {
                // Each miss creates a new empty list, so callers never share one mutable instance
                // between calls.
                return new List<TValues>();
            }
            return values;
        }

        /// <summary>
        ///     Gets the value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns an enumerable which holds no elements.
        /// </summary>
        /// <typeparam name="TKey">Type of the dictionary key.</typeparam>
        /// <typeparam name="TValues">Type of the dictionary values enumerable.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key by which to look for the entry.</param>
        /// <returns>
        ///     The value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns an enumerable which holds no elements.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static TValues[] GetOrEmpty<TKey, TValues>(this IReadOnlyDictionary<TKey, TValues[]> dict, TKey key)
        {
            Check.NotNull(dict, "dict");
            TValues[] values;
            if (!dict.TryGetValue(key, out values))
            {
                // A new zero-length array is returned on each miss.
                return new TValues[0];
            }
            return values;
        }

        /// <summary>
        ///     Gets the value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns an empty dictionary.
        /// </summary>
        /// <typeparam name="TKey">Type of the key.</typeparam>
        /// <typeparam name="TInnerKey">Type of the inner key.</typeparam>
        /// <typeparam name="TValues">Type of the dictionary values enumerable.</typeparam>
        /// <param name="dict">The outer dictionary.</param>
        /// <param name="key">The key by which to look for the entry.</param>
        /// <returns>
        ///     The value by given key from the <paramref name="dict" /> if it
        ///     exists. Otherwise returns an empty dictionary.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static IReadOnlyDictionary<TInnerKey, TValues> GetOrEmpty<TKey, TInnerKey, TValues>(
            this IReadOnlyDictionary<TKey, IReadOnlyDictionary<TInnerKey, TValues>> dict, TKey key)
        {
            Check.NotNull(dict, "dict");
            IReadOnlyDictionary<TInnerKey, TValues> values;
            if (!dict.TryGetValue(key, out values))
            {
                // A miss yields a new, empty, writable dictionary typed only as read-only.
                return new Dictionary<TInnerKey, TValues>();
            }
            return values;
        }

        /// <summary>
        ///     Creates a read-only <see cref="IReadOnlyDictionary{TKey,TValue}" />, which is backed by the given dictionary.
        /// </summary>
        /// <typeparam name="TKey">Type of the key.</typeparam>
        /// <typeparam name="TValue">Type of the value.</typeparam>
        /// <param name="dict">The backing dictionary.</param>
        /// <returns>
        ///     A new instance of <see cref="IReadOnlyDictionary{TKey,TValue}" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <see langword="null" />.</exception>
        public static IReadOnlyDictionary<TKey, TValue> ToReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dict)
        {
            Check.NotNull(dict, "dict");

            // The wrapper does not copy the entries. Later changes to dict are visible through it.
            return new ReadOnlyDictionary<TKey, TValue>(dict);
        }

        /// <summary>
        ///     Converts the given enumerable into a read-only dictionary
        ///     using the provided key selector and value selector.
        /// </summary>
        /// <typeparam name="T">The type of the source values.</typeparam>
        /// <typeparam name="TKey">The type of the output dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the output dictionary values.</typeparam>
        /// <param name="source">The source enumerable.</param>
        /// <param name="keySelector">The key selector of output dictionary.</param>
        /// <param name="valueSelector">The value selector of output dictionary.</param>
        /// <returns>
        ///     A read-only version of dictionary converted from the given enumerable.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the parameters was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TKey, TValue> ToDictionaryReadOnly<T, TKey, TValue>(
            this IEnumerable<T> source,
            Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            Check.NotNull(source, "source");
            Check.NotNull(keySelector, "keySelector");
            Check.NotNull(valueSelector, "valueSelector");
            // ToDictionary throws ArgumentException if two elements map to the same key.
            return source.ToDictionary(keySelector, valueSelector);
        }

        /// <summary>
        ///     Converts the given enumerable into a read-only dictionary
        ///     using the provided key selector.
        /// </summary>
        /// <typeparam name="T">The type of the source collection elements.</typeparam>
        /// <typeparam name="TKey">The type of the output dictionary keys.</typeparam>
        /// <param name="source">The source enumerable.</param>
        /// <param name="keySelector">The key selector of output dictionary.</param>
        /// <returns>
        ///     A read-only version of dictionary converted from the given enumerable.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the parameters was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TKey, T> ToDictionaryReadOnly<T, TKey>(this IEnumerable<T> source,
            Func<T, TKey> keySelector)
        {
            Check.NotNull(source, "source");
            Check.NotNull(keySelector, "keySelector");
            // Elements become the values themselves, so duplicate keys throw just as in the
            // overload above.
            return source.ToDictionary(keySelector, e => e);
        }

        /// <summary>
        ///     Converts the given enumerable of groups into a read-only dictionary representing those groups.
        /// </summary>
        /// <typeparam name="T">The type of the value fo the returned dictionary.</typeparam>
        /// <typeparam name="TKey">The type of the key of the returned dictionary.</typeparam>
        /// <param name="source">The source collection of groups.</param>
        /// <returns>
        ///     A read-only version of a dictionary representing the given groups from the collection.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the parameters was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TKey, IReadOnlyCollection<T>> ToDictionaryReadOnly<T, TKey>(
            this IEnumerable<IGrouping<TKey, T>> source)
        {
            Check.NotNull(source, "source");

            // Each group is materialised into a read-only list, so later enumeration does not
            // re-run the grouping.
            return source.ToDictionaryReadOnly<IGrouping<TKey, T>, TKey, IReadOnlyCollection<T>>(
                g => g.Key, g => g.ToListReadOnly());
        }

        /// <summary>
        ///     Merges two dictionaries into a single one containing all (key, value) pairs from both.
        ///     The conflict resolver will be called for key/value conflicts, and the resulting value
        ///     will override the one in dictionaries.
        /// </summary>
        /// <typeparam name="TKey">Type of the key.</typeparam>
        /// <typeparam name="TValue">Type of the value.</typeparam>
        /// <param name="source">This dictionary.</param>
        /// <param name="other">The other dictionary.</param>
        /// <param name="conflictResolver">The conflict resolver.</param>
        /// <returns>
        ///     The merged version of this and <paramref name="other" />.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the dictionaries was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TKey, TValue> Merge<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source,
            IReadOnlyDictionary<TKey, TValue> other,
            Func<IReadOnlyList<TValue>, TValue> conflictResolver)
        {
            // Every key goes through the resolver, not just conflicting ones. A key found in only
            // one dictionary is passed as a one-element list, so the resolver must handle lists of
            // length one as well as two.
            Check.NotNull(source, "source");
            Check.NotNull(conflictResolver, "conflictResolver");
            // Concat puts the source entries before the other entries, and the lookup keeps that
            // order within each key. The resolver therefore always sees the source value first.
            // For example, source {a:1} and other {a:5, b:2} call the resolver with [1, 5] for a
            // and with [2] for b.
            return source.Concat(other).ToLookup(kvp => kvp.Key)
                .ToDictionaryReadOnly(
                    g => g.Key,
                    g => conflictResolver(g.Select(kvp => kvp.Value).ToList()));
        }

        /// <summary>
        ///     Merges the dictionaries by key. Takes the dictionaries as two sequences of entries, where key is
        ///     the key in both dictionaries and the value can possibly be missing in at leat one of the dictionaries.
        ///     The merging method will be called for each unique key found in either dictionary. If the missing value
        ///     cases are gracefully handled in <paramref name="combiner" />, nothing is returned (or
        ///     <see cref="Maybe{T}.None" />),
        ///     the merging of those entries is dropped. Otherwise the returned value will be added to the dictionary
        ///     with the key provided by the dictionaries.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TLeftVal">The type of the left value.</typeparam>
        /// <typeparam name="TRightVal">The type of the right value.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="left">The left dictionary.</param>
        /// <param name="right">The right dictionary.</param>
        /// <param name="combiner">
        ///     The combiner function, taking two maybes of left and right values, gracefully handling all
        ///     possibilities and returning the result.
        /// </param>
        /// <returns>
        ///     The merged dictionary by key.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the dictionaries or function was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TKey, TValue> MergeByKey<TKey, TLeftVal, TRightVal, TValue>(
            this IReadOnlyDictionary<TKey, TLeftVal> left, IReadOnlyDictionary<TKey, TRightVal> right,
            Func<Maybe<TLeftVal>, Maybe<TRightVal>, Maybe<TValue>> combiner)
        {
            // The combiner sees each key from either dictionary exactly once. Keys in left get
            // (left value, right maybe), and keys only in right get (none, right value).
            Check.NotNull(left, "left");
            Check.NotNull(right, "right");
            Check.NotNull(combiner, "combiner");

            // This holds the left keys that were also found in right, so the second loop skips
            // them and does not call the combiner twice for the same key.
            var written = new HashSet<TKey>();

            // The sum of both counts is an upper bound on the result size, because a key present
            // in both dictionaries yields at most one entry.
            var merged = new Dictionary<TKey, TValue>(left.Count + right.Count);
            foreach (KeyValuePair<TKey, TLeftVal> kvp in left)
            {
                TKey key = kvp.Key;
                Maybe<TRightVal> mayRight = right.GetMaybe(key);
                if (mayRight.IsSome())
                {
                    written.Add(key);
                }
                // The combiner is called even when right has no value for the key. Only a none
                // result leaves the key out of merged.
                Maybe<TValue> combined = combiner(kvp.Value, mayRight);
                combined.Do(c => merged[key] = c);
            }

            // Right keys minus the shared ones are exactly the keys missing from left. For
            // example, left {a, b} and right {b, c} leave only c here.
            HashSet<TKey> remainderKeys = right.Keys.Except(written).ToSet();
            foreach (TKey rightKey in remainderKeys)
            {
                // Every key here comes from right.Keys, so the indexer lookup always finds an
                // entry.
                Maybe<TValue> combined = combiner(Maybe.None(), right[rightKey]);
                combined.Do(c => merged[rightKey] = c);
            }

            return merged;
        }

        /// <summary>
        ///     Merges multiple dictionaries by their key. This works like the other methods <c>MergeByKey</c>, just with
        ///     multiple dicts rather than two.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue1">The type of the value 1.</typeparam>
        /// <typeparam name="TValue2">The type of the value 2.</typeparam>
        /// <typeparam name="TValue3">The type of the value 3.</typeparam>
        /// <typeparam name="TValue4">The type of the value 4.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dict1">The dictionary1.</param>
        /// <param name="dict2">The dictionary2.</param>
        /// <param name="dict3">The dictionary3.</param>
        /// <param name="dict4">The dictionary4.</param>
        /// <param name="combiner">
        ///     The combiner function, taking multiple maybes of values from corresponding dictionaries,
        ///     and graciously handling all combinations. If nothing should be added for a combination, <see cref="Maybe{T}.None" />,
        ///     should be returned.
        /// </param>
        /// <returns>
        ///     The merged dictionary by key.
        /// </returns>
        public static IReadOnlyDictionary<TKey, TValue> MergeByKeys<TKey, TValue1, TValue2, TValue3, TValue4, TValue>(
            this IReadOnlyDictionary<TKey, TValue1> dict1, IReadOnlyDictionary<TKey, TValue2> dict2,
            IReadOnlyDictionary<TKey, TValue3> dict3, IReadOnlyDictionary<TKey, TValue4> dict4,
            Func<TValue1, Maybe<TValue2>, Maybe<TValue3>, Maybe<TValue4>, Maybe<TValue>
            > combiner)
        {
            // Only the keys of dict1 are enumerated. A key present only in dict2, dict3 or dict4
            // never reaches the combiner and never appears in the result.
            return dict1.Select(
                    kvp => (from result in combiner(kvp.Value, dict2.GetMaybe(kvp.Key), dict3.GetMaybe(kvp.Key),
                        dict4.GetMaybe(kvp.Key))
                            select (kvp.Key, result)))
                .CollectValues()
                .ToDictionary(t => t.Item1, t => t.Item2);
        }

        /// <summary>
        ///     Removes all entries that satisfy the specified predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The number of entries removed.</returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        public static uint RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
            Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            Check.NotNull(dictionary, "dictionary");
            Check.NotNull(predicate, "predicate");

            uint count = 0u;
            // The entries are copied into a list first, because removing from the dictionary while
            // enumerating it directly would invalidate the enumerator.
            foreach (KeyValuePair<TKey, TValue> kvp in dictionary.ToList())
                if (predicate(kvp))
                {
                    // Removal is by key, so this works even when the value type has no meaningful
                    // equality.
                    dictionary.Remove(kvp.Key);
                    ++count;
                }
            return count;
        }

        /// <summary>
        ///     Removes all entries that satisfy the key-specific predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The number of entries removed.</returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        public static uint RemoveAllByKey<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
            Func<TKey, bool> predicate)
        {
            Check.NotNull(dictionary, "dictionary");
            Check.NotNull(predicate, "predicate");

            // This delegates to RemoveAll, so the same snapshot-then-remove behaviour and the same
            // count apply.
            return dictionary.RemoveAll(kvp => predicate(kvp.Key));
        }

        /// <summary>
        ///     Removes all entries that satisfy the value-specific predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>The number of entries removed.</returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        public static uint RemoveAllByValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,
            Func<TValue, bool> predicate)
        {
            Check.NotNull(dictionary, "dictionary");
            Check.NotNull(predicate, "predicate");

            // Each matching entry is removed once, even when several keys share an equal value.
            return dictionary.RemoveAll(kvp => predicate(kvp.Value));
        }

        /// <summary>
        ///     Regroups the nested dictionary provided by the <paramref name="resultKeySelector" />
        ///     and by the <paramref name="regroupSelector" />. The <paramref name="resultKeySelector" />
        ///     provides the outer key for the new outer dictionary, while the
        ///     <paramref name="regroupSelector" /> accepts the new groups and transforms
        ///     them accordingly.
        ///     Example: Transform dictionary of months, with dictionaries of dates with the number of websites
        ///     visited in this date, to the dictionary where the keys will be weeks and will hold numbers
        ///     of websites visited.
        /// </summary>
        /// <typeparam name="TOuterKey">The type of the original outer key.</typeparam>
        /// <typeparam name="TInnerKey">The type of the original inner key.</typeparam>
        /// <typeparam name="TValue">The type of the original value.</typeparam>
        /// <typeparam name="TResultKey">The type of the resulting outer key.</typeparam>
        /// <typeparam name="TResultValue">The type of the resulting value.</typeparam>
        /// <param name="nestedDict">The nested dictionary.</param>
        /// <param name="resultKeySelector">The result outer key selector.</param>
        /// <param name="regroupSelector">The regrouping selector.</param>
        /// <returns>
        ///     The regrouped dictionary.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        public static IReadOnlyDictionary<TResultKey, TResultValue>
            RegroupNested<TOuterKey, TInnerKey, TValue, TResultKey, TResultValue>(
                this IReadOnlyDictionary<TOuterKey, IReadOnlyDictionary<TInnerKey, TValue>> nestedDict,
                Func<TOuterKey, TInnerKey, TValue, TResultKey> resultKeySelector,
                Func<IEnumerable<Tuple<TOuterKey, TInnerKey, TValue>>, TResultValue> regroupSelector)
        {
            Check.NotNull(nestedDict, "nestedDict");
            Check.NotNull(resultKeySelector, "resultKeySelector");
            Check.NotNull(regroupSelector, "regroupSelector");

            // The nested dictionary is flattened into one row per inner entry, and
            // resultKeySelector runs once per row. Rows from different outer keys may share a
            // result key. For example, dates from two months can fall into the same week, and
            // those rows are grouped together.
            return (from kvpOuter in nestedDict
                    from kvpInner in kvpOuter.Value
                    select new
                    {
                        OuterKey = kvpOuter.Key,
                        InnerKey = kvpInner.Key,
                        kvpInner.Value,
                        ResultKey = resultKeySelector(kvpOuter.Key, kvpInner.Key, kvpInner.Value)
                    }
                ).GroupBy(a => a.ResultKey)
                .Select(g => new
                {
                    g.Key,
                    Regrouped = regroupSelector(g.Select(a => Tuple.Create(a.OuterKey, a.InnerKey, a.Value)))
                }).ToDictionary(a => a.Key, a => a.Regrouped);
        }

        /// <summary>
        ///     Rochades the specified dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the original keys.</typeparam>
        /// <typeparam name="TValue">The type of the original values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        ///     A dictionary with original values to keys, and vice versa.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of the arguments was <c>null</c>.</exception>
        /// <remarks>
        ///     This is a bit like rochade: We turn <c>(a,b)</c> into <c>(b,a)</c>, just in terms of dictionaries.
        /// </remarks>
        public static IReadOnlyDictionary<TValue, TKey> Rochade<TKey, TValue>(
            this IReadOnlyDictionary<TKey, TValue> dictionary)
        {
            Check.NotNull(dictionary, "dictionary");
            // Each value becomes a key. Two entries with equal values make ToDictionary throw
            // ArgumentException, and a null value throws ArgumentNullException, so the values must
            // be unique and non-null.
            return dictionary.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
        }

        #endregion
    }
}
