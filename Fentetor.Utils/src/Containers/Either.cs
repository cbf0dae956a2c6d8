/*
 * Holds exactly one of two values, Left or Right, tagged by a private state. Values come from
 * CreateLeft and CreateRight, from the CreateFromFunc and CreateFromValues helpers, or from
 * Either.Left and Either.Right, whose builders convert implicitly once the target type supplies
 * the other type parameter. Match, the Select methods, GetLeft and GetRight branch on the state.
 * SelectRight and SelectMany pass a Left through unchanged, so a chain stops at the first Left.
 * Instances are immutable.
 */
using System;
using System.Collections.Generic;

namespace Fentetor.Utils.Containers
{
    /// <summary>
    /// The TState tag (ILeft or IRight) picks the implicit conversion, so Left and Right stay
    /// distinct even when TLeft and TRight are the same type.
    /// </summary>
    public struct EitherBuilder<T, TState>
    {
        internal T Value { get; }

        internal EitherBuilder(T value)
        {
            Value = value;
        }
    }

    public sealed class Either<TLeft, TRight> : IEquatable<Either<TLeft, TRight>>
    {
        private enum EitherState
        {
            Left,
            Right
        }

        private readonly EitherState _state;

        private Either(EitherState state, TLeft left, TRight right)
        {
            _state = state;
            LeftValue = left;
            RightValue = right;
        }

        public bool IsLeft => _state == EitherState.Left;
        public bool IsRight => !IsLeft;
        /// <summary>
        /// Reading the side that is not set returns default for that type rather than throwing, so
        /// check IsLeft first.
        /// </summary>
        public TLeft LeftValue { get; }
        public TRight RightValue { get; }

        #region factory methods
        public static Either<TLeft, TRight> CreateLeft(TLeft leftVal)
        {
            return new Either<TLeft, TRight>(EitherState.Left, leftVal, default(TRight));
        }

        public static Either<TLeft, TRight> CreateRight(TRight rightVal)
        {
            return new Either<TLeft, TRight>(EitherState.Right, default(TLeft), rightVal);
        }

        #endregion

        /// <summary>
        /// Calls exactly one of the two delegates, chosen by the state.
        /// </summary>
        public void Match(Action<TLeft> left, Action<TRight> right)
        {
            if (IsLeft)
            {
                left(LeftValue);
            }
            else
            {
                right(RightValue);
            }
        }

        public T Match<T>(Func<TLeft, T> left, Func<TRight, T> right)
        {
            return IsLeft ? left(LeftValue) : right(RightValue);
        }

        /// <summary>
        /// A Right is rebuilt with the new left type and keeps its value, and selector is not
        /// called.
        /// </summary>
        public Either<TResult, TRight> SelectLeft<TResult>(Func<TLeft, TResult> selector)
        {
            return IsLeft
                ? Either<TResult, TRight>.CreateLeft(selector(LeftValue))
                : Either<TResult, TRight>.CreateRight(RightValue);
        }

        public Either<TLeft, TResult> SelectRight<TResult>(Func<TRight, TResult> selector)
        {
            return !IsRight
                ? Either<TLeft, TResult>.CreateLeft(LeftValue)
                : Either<TLeft, TResult>.CreateRight(selector(RightValue));
        }

        /// <summary>
        /// Example: Right 4 with a selector that returns Right of x * 2 gives Right 8, while Left
        /// "err" skips the selector and stays Left "err".
        /// </summary>
        public Either<TLeft, TResult> SelectMany<TResult>(Func<TRight, Either<TLeft, TResult>> selector)
        {
            return IsLeft
                ? Either<TLeft, TResult>.CreateLeft(LeftValue)
                : selector(RightValue);
        }

        public TLeft GetLeft(TLeft defaultValue)
        {
            return IsLeft
                ? LeftValue
                : defaultValue;
        }

        public TRight GetRight(TRight defaultValue)
        {
            return IsRight
                ? RightValue
                : defaultValue;
        }
        
        public bool Equals(Either<TLeft, TRight> other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The unused side holds default, so two Lefts with equal left values compare equal
            // whatever TRight is.
            return this._state == other._state && EqualityComparer<TLeft>.Default.Equals(LeftValue, other.LeftValue) &&
                   EqualityComparer<TRight>.Default.Equals(RightValue, other.RightValue);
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

            Either<TLeft, TRight> other = obj as Either<TLeft, TRight>;

            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Example: Left 5 with TRight string starts at 0 for the Left state, then (0 *
                // 397) ^ 5 = 5, then (5 * 397) ^ 0 for the null right = 1985.
                var hashCode = (int)this._state;
                hashCode = (hashCode * 397) ^ EqualityComparer<TLeft>.Default.GetHashCode(LeftValue);
                hashCode = (hashCode * 397) ^ EqualityComparer<TRight>.Default.GetHashCode(RightValue);
                return hashCode;
            }
        }

        /// <summary>
        /// Uses the static object.Equals, so two null operands compare equal and one null operand
        /// compares unequal.
        /// </summary>
        public static bool operator ==(Either<TLeft, TRight> left, Either<TLeft, TRight> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Either<TLeft, TRight> left, Either<TLeft, TRight> right)
        {
            return !Equals(left, right);
        }

        public static implicit operator Either<TLeft, TRight>(EitherBuilder<TLeft, ILeft> builder) =>
            Either<TLeft, TRight>.CreateLeft(builder.Value);

        public static implicit operator Either<TLeft, TRight>(EitherBuilder<TRight, IRight> builder) =>
            Either<TLeft, TRight>.CreateRight(builder.Value);

        public override string ToString() =>
            IsLeft ?
            $"Left {LeftValue}" :
            $"Right {RightValue}";
    }

    public static class Either
    {
        public static EitherBuilder<T, ILeft> Left<T>(T value) => new EitherBuilder<T, ILeft>(value);

        public static EitherBuilder<T, IRight> Right<T>(T value) => new EitherBuilder<T, IRight>(value);

        /// <summary>
        /// Each CreateFromFunc overload calls only the delegate for the chosen side, so the other
        /// side's value is never computed.
        /// </summary>
        public static Either<TLeft, TRight> CreateFromFunc<TLeft, TRight>(bool isLeft, TLeft left, Func<TRight> right)
        {
            return isLeft
                ? Either<TLeft, TRight>.CreateLeft(left)
                : Either<TLeft, TRight>.CreateRight(right());
        }

        public static Either<TLeft, TRight> CreateFromFunc<TLeft, TRight>(bool isLeft, Func<TLeft> left, TRight right)
        {
            return isLeft
                ? Either<TLeft, TRight>.CreateLeft(left())
                : Either<TLeft, TRight>.CreateRight(right);
        }

        public static Either<TLeft, TRight> CreateFromFunc<TLeft, TRight>(bool isLeft, Func<TLeft> left,
            Func<TRight> right)
        {
            return isLeft
                ? Either<TLeft, TRight>.CreateLeft(left())
                : Either<TLeft, TRight>.CreateRight(right());
        }

        /// <summary>
        /// The caller computes both values before this runs, whichever side is chosen.
        /// </summary>
        public static Either<TLeft, TRight> CreateFromValues<TLeft, TRight>(bool isLeft, TLeft left, TRight right)
        {
            return isLeft
                ? Either<TLeft, TRight>.CreateLeft(left)
                : Either<TLeft, TRight>.CreateRight(right);
        }

        /// <summary>
        /// Passes CreateRight as the handler for a present value and builds a Left from
        /// defaultValue for the other case; FromMaybeToLeft does the same with the sides swapped.
        /// </summary>
        public static Either<TLeft, TRight> FromMaybeToRight<TLeft, TRight>(
            this Maybe<TRight> maybe, TLeft defaultValue) =>
                maybe.Match(Either<TLeft, TRight>.CreateRight, () => Either<TLeft, TRight>.CreateLeft(defaultValue));

        public static Either<TLeft, TRight> FromMaybeToLeft<TLeft, TRight>(
            this Maybe<TLeft> maybe, TRight defaultValue) =>
                maybe.Match(Either<TLeft, TRight>.CreateLeft, () => Either<TLeft, TRight>.CreateRight(defaultValue));
    }
}
