/*
 * A Maybe<T> either holds a value (Some) or holds none (None). default(Maybe<T>) is None because
 * HasValue starts false. The static Maybe class builds instances, and the implicit conversions let
 * a plain T or the None marker stand where a Maybe<T> is expected. Select, SelectMany and Where
 * make the type usable in LINQ query syntax, and they skip their function when there is no value.
 * Equality, ordering and hashing treat None as a distinct value, and None sorts before any Some.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Fentetor.Utils.Extensions;

using static Fentetor.Utils.Containers.Maybe;

namespace Fentetor.Utils.Containers {
    public readonly struct Maybe<T> : IComparable {
        /// <summary>
        /// False in default(Maybe&lt;T&gt;), which is how every None is represented.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool HasValue;

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        internal readonly T Value;

        /// <summary>
        /// Used only for Some. It does not reject null, so Maybe.Some(null) is a defined Maybe,
        /// whereas ToMaybe turns null into None.
        /// </summary>
        internal Maybe(T value) {
            this.Value = value;
            HasValue = true;
        }

        public bool IsSome() => IsDefined();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsNone() => !IsDefined();

        public bool IsDefined() => HasValue;

        public void Match(Action<T> isSome, Action isNone) {
            Check.NotNull(isSome, nameof(isSome));
            Check.NotNull(isNone, nameof(isNone));

            if (HasValue) {
                isSome(Value);
            } else {
                isNone();
            }
        }

        /// <summary>
        /// Exactly one of the two functions runs, and its result is returned.
        /// </summary>
        public TA Match<TA>(Func<T, TA> isSome, Func<TA> isNone) {
            Check.NotNull(isSome, nameof(isSome));
            Check.NotNull(isNone, nameof(isNone));

            if (!HasValue) {
                return isNone();
            }

            return isSome(Value);
        }

        [DebuggerStepThrough]
        public Maybe<T> Do(Action<T> action) {
            Check.NotNull(action, nameof(action));

            if (HasValue) {
                action(Value);
            }

            return this;
        }

        [DebuggerStepThrough]
        public Maybe<T> Dont(Action action) {
            Check.NotNull(action, nameof(action));

            if (!HasValue) {
                action();
            }

            return this;
        }

        /// <summary>
        /// Throws InvalidOperationException on None, with the given message or a default text
        /// naming T.
        /// </summary>
        public T UnsafeGet(string message = null)
            => !HasValue
                   ? throw new InvalidOperationException((message ?? $"Maybe{typeof(T)} beinhaltet keinen Wert."))
                   : Value;

        public bool TryGet(out T value) {
            if (HasValue) {
                value = Value;
                return true;
            }

            value = default;
            return false;
        }

        public T GetOrDefaultLazy(Func<T> valueFactory) {
            Check.NotNull(valueFactory, nameof(valueFactory));
            return !HasValue ? valueFactory() : Value;
        }

        public Maybe<TB> Select<TB>(Func<T, TB> fn) {
            Check.NotNull(fn, nameof(fn));
            return !HasValue ? None<TB>() : Some(fn(Value));
        }

        public Maybe<TB> SelectMany<TB>(Func<T, Maybe<TB>> fn) {
            Check.NotNull(fn, nameof(fn));
            return !HasValue ? None<TB>() : fn(Value);
        }

        /// <summary>
        /// Lets query syntax chain two from clauses: g receives both the outer and the inner value,
        /// and the result is None if either step yields None.
        /// </summary>
        public Maybe<TC> SelectMany<TB, TC>(Func<T, Maybe<TB>> f, Func<T, TB, TC> g) {
            Check.NotNull(f, nameof(f));
            Check.NotNull(g, nameof(g));

            return SelectMany(x => f(x).Select(y => g(x, y)));
        }

        public Maybe<T> Where(Func<T, bool> predicate) {
            Check.NotNull(predicate, nameof(predicate));
            // Anonymous functions inside a struct cannot capture this, so the instance is copied
            // into a local first. A value passing the predicate is kept; otherwise None is
            // returned.
            var self = this;
            return SelectMany(x => predicate(x) ? self : None<T>());
        }

        public TB Fold<TB>(TB seed, Func<TB, T, TB> fold) => !HasValue ? seed : fold(seed, Value);

        public Maybe<T> Alternative(Func<Maybe<T>> alternativeFn) {
            Check.NotNull(alternativeFn, nameof(alternativeFn));
            // Copied for the same reason as in Where. A Some returns itself unchanged, and only a
            // None calls alternativeFn.
            var self = this;
            return Match(__ => self, alternativeFn);
        }

        /// <summary>
        /// A value of another runtime type becomes None. The cast value reaches Maybe&lt;TOut&gt;
        /// through the implicit conversion, so it passes through ToMaybe.
        /// </summary>
        public Maybe<TOut> Downcast<TOut>() where TOut : T
            => SelectMany(t => t is TOut ? (TOut) t : (Maybe<TOut>) Maybe.None());

        public Maybe<TOut> DynamicCast<TOut>()
            => SelectMany(CastHelper<TOut>);

        /// <summary>
        /// Converts through the runtime binder, so user-defined conversions are resolved at run
        /// time. Only a RuntimeBinderException becomes None; any other exception propagates.
        /// </summary>
        static Maybe<TOut> CastHelper<TOut>(T input) {
            try {
                return Some((TOut) (dynamic) input);
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) {
                return (Maybe<TOut>) Maybe.None();
            }
        }

        public IEnumerable<T> AsEnumerable() {
            if (HasValue) {
                yield return Value;
            }
        }

        /// <summary>
        /// Two Nones are equal because both hold default(T). A None never equals a plain T.
        /// </summary>
        public bool Equals(Maybe<T> other) => HasValue == other.HasValue && EqualityComparer<T>.Default.Equals(Value, other.Value);
        public bool Equals(T other) => HasValue && EqualityComparer<T>.Default.Equals(Value, other);

        public static bool operator ==(Maybe<T> @this, Maybe<T> other) => @this.Equals(other);
        public static bool operator !=(Maybe<T> @this, Maybe<T> other) => !@this.Equals(other);
        public static bool operator ==(Maybe<T> @this, T other) => @this.Equals(other);
        public static bool operator !=(Maybe<T> @this, T other) => !@this.Equals(other);
        public static bool operator ==(T @this, Maybe<T> other) => other.Equals(@this);
        public static bool operator !=(T @this, Maybe<T> other) => !other.Equals(@this);

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (!(obj is Maybe<T> maybe)) {
                return false;
            }

            return Equals(maybe);
        }

        /// <summary>
        /// A null argument counts as smaller than this, and None sorts before Some. Two values are
        /// compared through IComparable&lt;T&gt; first, then IComparable. A non-Maybe argument or
        /// an incomparable T throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj == null) {
                return 1;
            }

            Maybe<T> other;
            if (!(obj is Maybe<T> maybe)) {
                throw new ArgumentException();
            }

            other = maybe;

            if (!other.HasValue && !HasValue) {
                return 0;
            }

            if (other.HasValue && !HasValue) {
                return -1;
            }

            if (!other.HasValue && HasValue) {
                return 1;
            }

            if (typeof(IComparable<T>).IsAssignableFrom(typeof(T))) {
                return ((IComparable<T>) Value).CompareTo(other.Value);
            }

            if (typeof(IComparable).IsAssignableFrom(typeof(T))) {
                return ((IComparable) Value).CompareTo(other.Value);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Multiplication binds tighter than XOR. For example, Some(5) of int gives 1 * 397 ^ 5 =
        /// 392, and None&lt;int&gt; gives 0.
        /// </summary>
        public override int GetHashCode() => HasValue.GetHashCode() * 397 ^ EqualityComparer<T>.Default.GetHashCode(Value);
        public override string ToString() => HasValue ? $"Some({Value})" : "None()";

        /// <summary>
        /// A null value becomes None through ToMaybe. The None marker from Maybe.None() converts to
        /// the empty default.
        /// </summary>
        public static implicit operator Maybe<T>(T value) => value.ToMaybe();
        public static implicit operator Maybe<T>(None a) => default;
    }

    public static class Maybe {
        public static Maybe<T> Some<T>(T value) => new Maybe<T>(value);
        public static Maybe<T> None<T>() => default;

        public static None None() => default;

        /// <summary>
        /// Any exception thrown by fn gives None. A null result becomes Some(null), because Some
        /// does not check for null.
        /// </summary>
        public static Maybe<T> Try<T>(Func<T> fn) {
            Check.NotNull(fn, nameof(fn));

            try {
                return Some(fn());
            } catch (Exception) {
                return None<T>();
            }
        }
    }
}
