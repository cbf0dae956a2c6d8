/*
 * Extension helpers that convert between wrapper values and the values they wrap, through an
 * IWrapped's Into and From methods, for single nullable values and for whole sequences.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fentetor.Utils.Containers
{
    public static class Wrapped
    {
        public static Maybe<TWrap> ToWrappedMaybe<TWrap, TWrapped>(this TWrapped? nullable,
            IWrapped<TWrap, TWrapped> wrapped) where TWrapped : struct
        {
            // FromNullable turns the nullable into a Maybe, and Select applies Into to that Maybe.
            return nullable
                .FromNullable()
                .Select(wrapped.Into);
        }

        public static TWrapped? ToUnwrappedNullable<TWrap, TWrapped>(this Maybe<TWrap> maybe,
            IWrapped<TWrap, TWrapped> wrapped) where TWrapped : struct
        {
            return maybe
                .Select(wrapped.From)
                .ToNullable();
        }

        /// <summary>
        /// Runs From over every element at once and returns a new List; Wrap does the same with
        /// Into and returns an array.
        /// </summary>
        public static IReadOnlyCollection<TWrapped> Unwrap<TWrap, TWrapped>(this IEnumerable<TWrap> source,
            IWrapped<TWrap, TWrapped> wrapped)
        {
            return source
                .Select(wrapped.From)
                .ToList();
        }

        public static IReadOnlyCollection<TWrap> Wrap<TWrap, TWrapped>(this IEnumerable<TWrapped> source,
            IWrapped<TWrap, TWrapped> wrapped)
        {
            return source
                .Select(wrapped.Into)
                .ToArray();
        }
    }
}
