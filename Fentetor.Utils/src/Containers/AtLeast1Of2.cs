/*
 * Holds a value of one type, a value of another type, or one of each, and never neither. Callers
 * build one through the static First, Second and Both helpers. First and Second return a small
 * builder, and an implicit conversion turns it into the container once the target type supplies
 * the other type parameter. A private mode byte records which slots are filled, and Match, the
 * First and Second properties, equality and ToString all branch on it. Instances are immutable.
 */
using System;
using System.Collections.Generic;

namespace Fentetor.Utils.Containers
{
    public static partial class AtLeast1Of2
    {
        public static Builder<TFirst, AtLeast1Of2.IFirst> First<TFirst>(
            TFirst first) => new Builder<TFirst, IFirst>(first);

        public static Builder<TSecond, AtLeast1Of2.ISecond> Second<TSecond>(
            TSecond second) => new Builder<TSecond, ISecond>(second);

        public static AtLeast1Of2<TFirst, TSecond> Both<TFirst, TSecond>(TFirst first, TSecond second) =>
            AtLeast1Of2<TFirst, TSecond>.FromBoth(first, second);

        /// <summary>
        /// Carries a single value until it is converted. The TState tag (IFirst or ISecond) picks
        /// which implicit conversion applies, so First and Second stay distinct even when both type
        /// parameters are the same type.
        /// </summary>
        public struct Builder<T, TState>
        {
            internal T Value { get; }

            internal Builder(T value)
            {
                Value = value;
            }
        }
    }

    public sealed class AtLeast1Of2<TFirst, TSecond> : IEquatable<AtLeast1Of2<TFirst, TSecond>>
    {
        /// <summary>
        /// Mode values 1 and 2 each mark a single filled slot and 3 marks both; in a single-value
        /// instance the unused slot holds default.
        /// </summary>
        private const byte HasFirst = 1;
        private const byte HasSecond = 2;
        private const byte HasBoth = 3;

        private readonly byte _mode;
        private readonly TFirst _first;
        private readonly TSecond _second;

        private AtLeast1Of2(TFirst first, TSecond second, byte mode)
        {
            _first = first;
            _second = second;
            _mode = mode;
        }

        /// <summary>
        /// Any mode other than 1 or 2 goes to both. The constructor is private and is called only
        /// by the conversions and FromBoth, so that branch means HasBoth.
        /// </summary>
        public T Match<T>(Func<TFirst, T> onlyFirst, Func<TSecond, T> onlySecond, Func<TFirst, TSecond, T> both)
        {
            Check.NotNull(onlyFirst, "onlyFirst");
            Check.NotNull(onlySecond, "onlySecond");
            Check.NotNull(both, "both");

            switch (_mode)
            {
                case HasFirst:
                    return onlyFirst(_first);
                case HasSecond:
                    return onlySecond(_second);
                default:
                    return both(_first, _second);
            }
        }

        /// <summary>
        /// A value is present in modes 1 and 3, so a Both instance reports Some for First and for
        /// Second.
        /// </summary>
        public Maybe<TFirst> First
        {
            get
            {
                return this._mode == HasSecond ?
                    (Maybe<TFirst>)Maybe.None() :
                    Maybe.Some(this._first);
            }
        }

        public Maybe<TSecond> Second
        {
            get
            {
                return this._mode == HasFirst ?
                    (Maybe<TSecond>)Maybe.None() :
                    Maybe.Some(this._second);
            }
        }

        public static implicit operator AtLeast1Of2<TFirst, TSecond>(
            AtLeast1Of2.Builder<TFirst, AtLeast1Of2.IFirst> builder) =>
            new AtLeast1Of2<TFirst, TSecond>(builder.Value, default(TSecond), AtLeast1Of2<TFirst, TSecond>.HasFirst);

        public static implicit operator AtLeast1Of2<TFirst, TSecond>(
            AtLeast1Of2.Builder<TSecond, AtLeast1Of2.ISecond> builder) =>
            new AtLeast1Of2<TFirst, TSecond>(default(TFirst), builder.Value, AtLeast1Of2<TFirst, TSecond>.HasSecond);

        internal static AtLeast1Of2<TFirst, TSecond> FromBoth(TFirst first, TSecond second) =>
            new AtLeast1Of2<TFirst, TSecond>(first, second, HasBoth);

        public bool Equals(AtLeast1Of2<TFirst, TSecond> other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // All three fields are compared, so First(x) and Both(x, default) differ through their
            // mode even though both slots hold equal values.
            return EqualityComparer<TFirst>.Default.Equals(this._first, other._first) && this._mode == other._mode 
                && EqualityComparer<TSecond>.Default.Equals(this._second, other._second);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            AtLeast1Of2<TFirst, TSecond> other = obj as AtLeast1Of2<TFirst, TSecond>;

            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Example: first 2 (int hash 2), mode 1 and second 0 give (2 * 397) ^ 1 = 795,
                // then 795 * 397 = 315615, and XOR 0 leaves 315615. Unchecked lets larger products
                // wrap instead of throwing.
                return (((EqualityComparer<TFirst>.Default.GetHashCode(_first) * 397) ^ this._mode.GetHashCode()) * 397) ^
                    EqualityComparer<TSecond>.Default.GetHashCode(_second);
            }
        }

        /// <summary>
        /// Routes through the static object.Equals(a, b), which handles either side being null
        /// before it calls the override.
        /// </summary>
        public static bool operator ==(AtLeast1Of2<TFirst, TSecond> left, AtLeast1Of2<TFirst, TSecond> right) =>
            Equals(left, right);

        public static bool operator !=(AtLeast1Of2<TFirst, TSecond> left, AtLeast1Of2<TFirst, TSecond> right) =>
            !Equals(left, right);

        public override string ToString()
        {
            switch (_mode)
            {
                case HasFirst:
                    return $"First {_first}";
                case HasSecond:
                    return $"Second {_second}";
                default:
                    return $"Both {_first}/{_second}";
            }
        }
    }
}
