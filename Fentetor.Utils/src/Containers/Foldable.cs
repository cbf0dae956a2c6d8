/*
 * Builds reusable folds by packing an accumulator seed, a step function and an extract function
 * into FoldImpl, and Fold runs them in one pass over a foldable. Select changes only the extract
 * step, so derived folds still walk the source once. The Combine overloads merge several step
 * functions over one element into a single step over a tuple of accumulators. AsFoldable adapts
 * any sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.Utils.Foldables;

namespace Fentetor.Utils.Containers
{
    // http://arxiv.org/ftp/arxiv/papers/1202/1202.2919.pdf

    public static class Foldable
    {
        #region Will generate pretty shitty code, only use for small numbers

        /// <summary>
        /// Example: combining (a, s) =&gt; s + a with (a, c) =&gt; c + 1 and applying the result to
        /// element 5 and Tuple(0, 0) gives Tuple(5, 1), a running sum and count.
        /// </summary>
        public static Func<TA, Tuple<TB, TC>, Tuple<TB, TC>> Combine<TA, TB, TC>(
            Func<TA, TB, TB> afn, Func<TA, TC, TC> bfn)
        {
            return (a, t) => Tuple.Create(afn(a, t.Item1), bfn(a, t.Item2));
        }

        public static Func<TA, Tuple<TB, TC, TD>, Tuple<TB, TC, TD>> Combine<TA, TB, TC, TD>(
            Func<TA, TB, TB> afn, Func<TA, TC, TC> bfn, Func<TA, TD, TD> cfn)
        {
            return (a, t) => Tuple.Create(afn(a, t.Item1), bfn(a, t.Item2), cfn(a, t.Item3));
        }

        public static Func<TA, Tuple<TB, TC, TD, TE>, Tuple<TB, TC, TD, TE>> Combine<TA, TB, TC, TD, TE>(
            Func<TA, TB, TB> afn, Func<TA, TC, TC> bfn, Func<TA, TD, TD> cfn, Func<TA, TE, TE> dfn)
        {
            return (a, t) => Tuple.Create(afn(a, t.Item1), bfn(a, t.Item2), cfn(a, t.Item3), dfn(a, t.Item4));
        }

        public static Func<TA, Tuple<TB, TC, TD, TE, TF>, Tuple<TB, TC, TD, TE, TF>> Combine<TA, TB, TC, TD, TE, TF>(
            Func<TA, TB, TB> afn, Func<TA, TC, TC> bfn, Func<TA, TD, TD> cfn, Func<TA, TE, TE> dfn, Func<TA, TF, TF> efn)
        {
            return (a, t) =>
                Tuple.Create(afn(a, t.Item1), bfn(a, t.Item2), cfn(a, t.Item3), dfn(a, t.Item4), efn(a, t.Item5));
        }

        public static Func<TA, Tuple<TB, TC, TD, TE, TF, TG>, Tuple<TB, TC, TD, TE, TF, TG>> Combine<TA, TB, TC, TD, TE, TF, TG>(
            Func<TA, TB, TB> afn, Func<TA, TC, TC> bfn, Func<TA, TD, TD> cfn, Func<TA, TE, TE> dfn, Func<TA, TF, TF> efn,
            Func<TA, TG, TG> ffn)
        {
            return (a, t) =>
                Tuple.Create(afn(a, t.Item1), bfn(a, t.Item2), cfn(a, t.Item3), dfn(a, t.Item4), efn(a, t.Item5),
                    ffn(a, t.Item6));
        }

        #endregion

        public static IFoldable<T> AsFoldable<T>(this IEnumerable<T> source)
        {
            return new Foldables.EnumerableFoldable<T>(source);
        }

        private static T Id<T>(T o)
        {
            return o;
        }

        public static IFold<decimal, decimal> SumDecimal()
        {
            return MakeFold<decimal, decimal, decimal>(0m, (i, acc) => i + acc, Id);
        }

        public static IFold<TimeSpan, TimeSpan> SumTimeSpan()
        {
            return MakeFold<TimeSpan, TimeSpan, TimeSpan>(new TimeSpan(), (i, acc) => i + acc, Id);
        }

        public static IFold<TimeSpan, long> SumTimeSpanTick()
        {
            // Accumulates ticks as a long; for example, two one-second spans give 20000000, since
            // one second is 10,000,000 ticks.
            return MakeFold<TimeSpan, long, long>(0L, (i, acc) => i.Ticks + acc, Id);
        }

        /// <summary>
        /// Returns a curried function: a TimeSpan of one second and then 10 produce "10" followed
        /// by "00:00:01", which is "1000:00:01".
        /// </summary>
        private static Func<TimeSpan, Func<long, string>> CreateTicksWithTimeSpanText()
        {
            return (ts) => (l) => l + ts.ToString();
        }

        public static void Test()
        {
            IFoldable<TimeSpan> foldable = Enumerable.Repeat(default(TimeSpan), 10).AsFoldable();

            SumTimeSpanTick()
                .Apply(SumTimeSpan().Select(CreateTicksWithTimeSpanText()))
                .Fold(foldable);
        }
        
        /// <summary>
        /// The seed starts the accumulator, fold folds each element into it, and extract turns the
        /// final accumulator into the result. FoldImpl keeps all three until Fold runs, so the same
        /// fold can run many times.
        /// </summary>
        public static IFold<TA, TB> MakeFold<TA, TX, TB>(TX seed, Func<TA, TX, TX> fold, Func<TX, TB> extract)
        {
            return new FoldImpl<TA, TX, TB>(fold, seed, extract);
        }
    }

    /// <summary>
    /// Holds the three parts of a fold in readonly fields, so one instance can be folded over
    /// several sources.
    /// </summary>
    internal sealed class FoldImpl<TA, TX, TB> : IFold<TA, TB>
    {
        private readonly Func<TA, TX, TX> _folder;
        private readonly TX _seed;
        private readonly Func<TX, TB> _extract;

        internal FoldImpl(Func<TA, TX, TX> folder, TX seed, Func<TX, TB> extract)
        {
            this._folder = folder;
            this._seed = seed;
            this._extract = extract;
        }

        public IFold<TA, Func<TB, TC>> Apply<TC>(Func<TB, TC> fn)
        {
            return new FoldImpl<TA, TX, Func<TB, TC>>(this._folder, this._seed,
                tx => tb => fn(this._extract(tx)));
        }
        public IFold<TA, TC> Apply<TC>(IFold<TA, Func<TB, TC>> fold)
        {
            FoldImpl<TA, TX, Func<TB, TC>> other = (FoldImpl<TA, TX, Func<TB, TC>>)fold;
            return null;
        }

        public IFold<TA, TC> Select<TC>(Func<TB, TC> fn)
        {
            // Keeps folder and seed and wraps extract, so mapping a fold adds no extra pass over
            // the input.
            return new FoldImpl<TA, TX, TC>(_folder, _seed, (tb) => fn(_extract(tb)));
        }

        public TB Fold(Foldables.IFoldable<TA> foldable)
        {
            // The foldable's own Fold drives the iteration with the stored seed and step, and
            // extract runs once on the final accumulator.
            TX val = foldable.Fold(_seed, _folder);
            
            return this._extract(val);
        }
    }
}
