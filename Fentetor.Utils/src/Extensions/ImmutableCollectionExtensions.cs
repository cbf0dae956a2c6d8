using System.Collections.Generic;
using System.Collections.Immutable;
using JetBrains.Annotations;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extensions for immutable collections.
    /// </summary>
    public static class ImmutableCollectionExtensions
    {
        /// <summary>
        /// Creates a new set that contains the items of <paramref name="this"/> and those of
        /// <paramref name="toAdd"/>.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="this">The original set.</param>
        /// <param name="toAdd">The items to add.</param>
        [Pure]
        [NotNull]
        public static ImmutableHashSet<T> AddRange<T>(
            [NotNull] ImmutableHashSet<T> @this,
            [NotNull] IReadOnlyCollection<T> toAdd)
        {
            // Both arguments must be non-null; the original set itself is left unchanged.
            Check.NotNull(@this, nameof(@this));
            Check.NotNull(toAdd, nameof(toAdd));

            // The builder keeps the set's comparer, so duplicates by that comparer are added only
            // once.
            var builder = @this.ToBuilder();
            CollectionExtensions.AddRange(builder, toAdd);

            return builder.ToImmutable();
        }
    }
}
