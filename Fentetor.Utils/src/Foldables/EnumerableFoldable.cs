/*
 * Adapts a sequence to IFoldable by folding it with LINQ Aggregate.
 */
namespace Fentetor.Utils.Foldables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Fentetor.Utils.Extensions;

    internal sealed class EnumerableFoldable<T> : IFoldable<T>
    {
        private readonly IEnumerable<T> _source;

        internal EnumerableFoldable(IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            this._source = source;
        }

        /// <summary>
        /// fn takes the element first and the accumulator second, the reverse of Aggregate's order,
        /// hence the Flip. With seed 0 and (x, acc) =&gt; acc + x, folding 1, 2, 3 gives 6. The
        /// stored source is enumerated again on each call.
        /// </summary>
        public TAggregated Fold<TAggregated>(TAggregated seed, Func<T, TAggregated, TAggregated> fn)
        {
            if (fn == null)
            {
                throw new ArgumentNullException(nameof(fn));
            }

            return this._source.Aggregate(seed, fn.Flip());
        }
    }
}
