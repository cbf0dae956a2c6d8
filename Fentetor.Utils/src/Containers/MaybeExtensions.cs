/*
 * Extension helpers for Maybe<T>: conversions from values and nullables and back, flattening,
 * empty defaults, and comparison, equality and merging of two Maybes, reading their fields
 * directly.
 */
using System.Collections.Generic;

namespace Fentetor.Utils.Containers {
    public static class MaybeExtensions {
        /// <summary>
        /// Only a null value gives None, so a non-nullable value type always gives Some.
        /// </summary>
        public static Maybe<T> ToMaybe<T>(this T value) => value == null ? Maybe.None<T>() : Maybe.Some(value);

        public static Maybe<T> FromNullable<T>(this T? nullable) where T : struct
            => !nullable.HasValue ? Maybe.None<T>() : Maybe.Some(nullable.Value);

        public static T? ToNullable<T>(this Maybe<T> maybe) where T : struct
            => maybe.Match(v => (T?) v, () => default);

        /// <summary>
        /// Flattens one level: Some(Some(x)) gives Some(x), while Some(None) and None both give
        /// None.
        /// </summary>
        public static Maybe<T> Join<T>(this Maybe<Maybe<T>> maybe)
            => maybe.SelectMany(m => m);

        /// <summary>
        /// For None, a fresh empty List is created on every call.
        /// </summary>
        public static IReadOnlyCollection<T> GetOrEmpty<T>(this Maybe<IReadOnlyCollection<T>> maybe)
            => maybe.GetOrDefaultLazy(() => new List<T>());

        public static IReadOnlyDictionary<TKey, TValue> GetOrEmpty<TKey, TValue>(this Maybe<IReadOnlyDictionary<TKey, TValue>> maybe)
            => maybe.GetOrDefaultLazy(() => new Dictionary<TKey, TValue>());

        /// <summary>
        /// Same ordering as Maybe.CompareTo, with None before Some, but it uses the
        /// IComparable&lt;T&gt; constraint instead of runtime type checks.
        /// </summary>
        public static int GenericCompareTo<T>(this Maybe<T> first, Maybe<T> second) where T : System.IComparable<T> {
            if (!first.HasValue) {
                return !second.HasValue ? 0 : -1;
            }

            return !second.HasValue ? 1 : first.Value.CompareTo(second.Value);
        }

        public static bool GenericEquals<T>(this Maybe<T> first, Maybe<T> second) where T : System.IEquatable<T>
            => !first.HasValue ? !second.HasValue : second.HasValue && first.Value.Equals(second.Value);

        /// <summary>
        /// If only one side is defined, that side is returned as is; union runs only when both hold
        /// values. For example, Some(2) and Some(3) with + give Some(5).
        /// </summary>
        public static Maybe<T> UnionWith<T>(this Maybe<T> @this, Maybe<T> other, System.Func<T, T, T> union) {
            Check.NotNull(union, nameof(union));

            if (!@this.HasValue) {
                return other;
            }

            if (!other.HasValue) {
                return @this;
            }

            return Maybe.Some(union(@this.Value, other.Value));
        }

        public static T GetOrDefault<T>(this Maybe<T> @this, T defaultValue)
            => @this.HasValue ? @this.Value : defaultValue;

        /// <summary>
        /// Both overloads fall back to default(T): zero for numeric structs, null for classes.
        /// </summary>
        public static T GetOrDefault<T>(this Maybe<T> @this) where T : struct
            => GetOrDefault(@this, default(T));

        public static T GetOrNull<T>(this Maybe<T> @this) where T : class
            => GetOrDefault(@this, default(T));
    }
}
