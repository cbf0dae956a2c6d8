/*
 * Adds every element of a sequence to a collection one at a time, in enumeration order; the
 * sequence is enumerated once, and elements added before a failing Add stay in the collection.
 */
namespace Fentetor.Utils.Extensions
{
    using System.Collections.Generic;

    public static class CollectionExtensions
    {
        public static void AddRange<T>(
            this ICollection<T> collection,
            IEnumerable<T> elements)
        {
            Check.NotNull(collection);
            Check.NotNull(elements);

            foreach (var element in elements)
            {
                collection.Add(element);
            }
        }
    }
}
