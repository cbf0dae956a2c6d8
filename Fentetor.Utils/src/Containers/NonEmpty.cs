/*
 * A read-only collection that holds at least one item, stored as a head First plus a Rest
 * collection, so Count is 1 + Rest.Count. The static NonEmpty class builds instances from a head
 * and a list, from a single item, or from an existing collection. The nested enumerator walks the
 * items through the private indexer. A debugger proxy flattens head and rest into one array for
 * display.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Collections.Immutable;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Containers {
    [DebuggerTypeProxy(typeof(NonEmpty<>.CollectionDebuggerProxy))]
    [DebuggerDisplay("Count = {Count}")]
    public sealed class NonEmpty<T> : IReadOnlyCollection<T> {
        public NonEmpty(T head, IReadOnlyList<T> rest) {
            First = Check.NotNull(head, nameof(head));
            Rest = Check.NotNull(rest, nameof(rest));
        }

        public T First { get; }
        public IReadOnlyCollection<T> Rest { get; }

        /// <summary>
        /// Index 0 is the head; index i reads Rest at i - 1 through ElementAt.
        /// </summary>
        T this[int index] => index == 0 ? First : Rest.ElementAt(index - 1);

        public void Deconstruct(out T head, out IReadOnlyCollection<T> rest) {
            head = First;
            rest = Rest;
        }

        public int Count => 1 + Rest.Count;

        /// <summary>
        /// fn runs on the head first, then eagerly on every item of Rest, and the results are
        /// copied into an array.
        /// </summary>
        public NonEmpty<TResult> Select<TResult>(System.Func<T, TResult> fn) {
            var newHead = fn(First);
            var newRest = Rest.Select(fn).ToArray();
            return new NonEmpty<TResult>(newHead, newRest);
        }

        public IEnumerator<T> GetEnumerator() => new NonEmptyEnumerator(this);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        sealed class NonEmptyEnumerator : IEnumerator<T> {
            readonly NonEmpty<T> _nonEmpty;
            int _index;

            public NonEmptyEnumerator(NonEmpty<T> nonEmpty) {
                _nonEmpty = nonEmpty;
            }

            /// <summary>
            /// _index counts the items already returned. After the last one, Current is reset to
            /// default and false is returned.
            /// </summary>
            bool IEnumerator.MoveNext() {
                if (_index < _nonEmpty.Count) {
                    Current = _nonEmpty[_index];
                    ++_index;
                    return true;
                }

                Current = default;
                return false;
            }

            void IEnumerator.Reset() {
                _index = 0;
                Current = default;
            }

            public T Current { get; private set; }

            object IEnumerator.Current => Current;

            void System.IDisposable.Dispose() { }
        }

        internal sealed class CollectionDebuggerProxy {
            readonly NonEmpty<T> _nonEmpty;

            public CollectionDebuggerProxy(NonEmpty<T> nonEmpty) {
                _nonEmpty = nonEmpty;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public T[] Items {
                get {
                    // The head goes to slot 0 and Rest is copied from slot 1. For example, First 7
                    // with Rest [8, 9] shows [7, 8, 9].
                    var array = new T[_nonEmpty.Count];
                    array[0] = _nonEmpty.First;
                    _nonEmpty.Rest.ToArray().CopyTo(array, 1);
                    return array;
                }
            }
        }
    }

    public static class NonEmpty {
        public static NonEmpty<T> Singleton<T>(T head) => new NonEmpty<T>(head, ImmutableList<T>.Empty);
        public static NonEmpty<T> Create<T>(T first, IReadOnlyList<T> rest) {
            Check.NotNull(rest, nameof(rest));
            return new NonEmpty<T>(first, rest);
        }

        /// <summary>
        /// The Any check goes through Ensure, and the mapped result takes the first item as head
        /// and copies the remaining items into an immutable array.
        /// </summary>
        public static Maybe<NonEmpty<T>> Create<T>(IReadOnlyCollection<T> source) {
            Check.NotNull(source, nameof(source));
            return source
                  .Ensure(s => s.Any())
                  .Select(s => new NonEmpty<T>(s.First(), s.Skip(1).ToImmutableArray()));
        }

        /// <summary>
        /// First() throws InvalidOperationException when source is empty.
        /// </summary>
        public static NonEmpty<T> CreateOrThrow<T>(IReadOnlyCollection<T> source) {
            Check.NotNull(source, nameof(source));
            return new NonEmpty<T>(source.First(), source.Skip(1).ToImmutableList());
        }

        /// <summary>
        /// Left fold seeded with the head. For example, [1, 2, 3] with + computes (1 + 2) + 3 = 6.
        /// </summary>
        public static T Aggregate<T>(this NonEmpty<T> nonEmpty, System.Func<T, T, T> combiner) => nonEmpty.Rest.Aggregate(nonEmpty.First, combiner);
    }
}
