/*
 * Represents a computation in continuation-passing style, where Fun takes the rest of the work as
 * a callback and produces the final result. Select and SelectMany chain steps so that LINQ query
 * syntax can build them, and Run supplies the last callback.
 */
using System;

namespace Fentetor.Utils.Containers
{
    public sealed class Cont<TRes, TArg>
    {
        public readonly Func<Func<TArg, TRes>, TRes> Fun;

        public Cont(Func<Func<TArg, TRes>, TRes> fun)
        {
            Check.NotNull(fun, nameof(fun));
            Fun = fun;
        }

        public TRes Run(Func<TArg, TRes> fn)
        {
            Check.NotNull(fn, nameof(fn));
            return this.Fun(fn);
        }

        public Cont<TRes, TB> Select<TB>(Func<TArg, TB> f)
        {
            Check.NotNull(f, nameof(f));
            return new Cont<TRes, TB>(continuation =>
                Run(r => continuation(f(r))));
        }

        public Cont<TRes, TB> SelectMany<TB>(Func<TArg, Cont<TRes, TB>> f)
        {
            Check.NotNull(f, nameof(f));
            return new Cont<TRes, TB>(continuation => Run(x => f(x).Run(continuation)));
        }

        public Cont<TRes, TC> SelectMany<TB, TC>(Func<TArg, Cont<TRes, TB>> f, Func<TArg, TB, TC> g)
        {
            Check.NotNull(f, nameof(f));
            Check.NotNull(g, nameof(g));
            // Serves query syntax with two from clauses: it binds f, then passes g both values and
            // hands g's result to the continuation.
            return this.SelectMany(c1 => f(c1).SelectMany(c2 => new Cont<TRes, TC>(c3 => c3(g(c1, c2)))));
        }
    }

    public class Cont
    {
        public static Cont<TRes, TArg> CreateCont<TRes, TArg>(Func<Func<TArg, TRes>, TRes> fn)
        {
            return new Cont<TRes, TArg>(fn);
        }

        /// <summary>
        /// Ignores the continuation and returns t directly, so any steps chained after it through
        /// Select or SelectMany never run.
        /// </summary>
        public static Cont<TRes, TArg> Return<TRes, TArg>(TRes t)
        {
            return new Cont<TRes, TArg>(_ => t);
        }
    }
}
