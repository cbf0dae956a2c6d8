using System;

namespace Fentetor.Utils.Extensions {
	/// <summary>
	///     Contains extension methods on Nullable struct.
	/// </summary>
	public static class NullableExtensions {
		/// <summary>
		///     Maps the nullable using the specified selector.
		/// </summary>
		/// <typeparam name="TA">The type of the parameter.</typeparam>
		/// <typeparam name="TB">the type of the result.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="selector">The selector.</param>
		/// <returns></returns>
		public static TB? Select<TA, TB>(this TA? source, Func<TA, TB> selector) where TA : struct where TB : struct {
			// The selector runs only when the source has a value, and a null source stays null.
			Check.NotNull(selector, nameof(selector));

			if (source == null) {
				return null;
			}

			return selector(source.Value);
		}

		/// <summary>
		///     Maps the nullable using the specified selector.
		///     This is the same as Select except that the selector function returns a Nullable
		///     instead of directly the type B.  it's used for cleaner support for maybe
		///     monad in query comprehension syntax, and can be called directly as well.
		/// </summary>
		/// <typeparam name="TA">The type of the parameter.</typeparam>
		/// <typeparam name="TB">the type of the result.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="selector">The selector.</param>
		/// <returns></returns>
		public static TB? SelectMany<TA, TB>(this TA? source, Func<TA, TB?> selector) where TA : struct where TB : struct {
			// The selector may itself return null, so a chain of these stops at the first missing
			// value.
			Check.NotNull(selector, nameof(selector));

			if (source == null) {
				return null;
			}

			return selector(source.Value);
		}

		/// <summary>
		///     Maps the nullable using the specified selectors.
		///     The intermediate step of mapping TA to TB is called the projection step.
		///     The projection step may produce a Nullable as well.
		/// </summary>
		/// <typeparam name="TA">The type of the parameter.</typeparam>
		/// <typeparam name="TB">the type of the intermediate result.</typeparam>
		/// <typeparam name="TC">the type of the result.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="outerSelector">The intermediate selector.</param>
		/// <param name="innerSelector">The projection step.</param>
		/// <returns></returns>
		public static TC? SelectMany<TA, TB, TC>(this TA? source, Func<TA, TB?> outerSelector, Func<TA, TB, TC> innerSelector)
			where TA : struct
			where TB : struct
			where TC : struct {
			// Both selectors are checked up front, so a null selector throws even when the source
			// is null.
			Check.NotNull(outerSelector, nameof(outerSelector));
			Check.NotNull(innerSelector, nameof(innerSelector));

			// The outer selector runs only for a present source, and the inner selector only when
			// the outer result is present. A null at either step gives null.
			return source.SelectMany(a =>
				outerSelector(a)
					.SelectMany(b =>
						new TC?(innerSelector(a, b))));
		}

		/// <summary>
		///     If the source is null, then the result is null
		///     Otherwise, the value of the source is filtered through the filter.
		/// </summary>
		/// <typeparam name="TA">The type of the nullable.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public static TA? Where<TA>(this TA? source, Func<TA, bool> filter) where TA : struct {
			// The filter is never called for a null source.
			Check.NotNull(filter, nameof(filter));

			if (source == null || !filter(source.Value)) {
				return null;
			}

			return source;
		}

		/// <summary>Unwraps the source or an alternative value in case of an empty <paramref name="source" />.</summary>
		/// <typeparam name="T">The nullable value type.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="alternativeFn">The alternative value.</param>
		/// <returns>The unwrapped value.</returns>
		public static T? Alternative<T>(this T? source, Func<T?> alternativeFn) where T : struct {
			// The alternative function runs only when the source is null, and it may return null
			// too.
			Check.NotNull(alternativeFn, nameof(alternativeFn));

			var value = source;

			return value ?? alternativeFn();
		}

		/// <summary>Projects the value of the <paramref name="source" /> by a predicate returning false in case of an unset value.</summary>
		/// <typeparam name="TA">The nullable value type.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="predicate">The predicate.</param>
		/// <returns><c>true</c> if the value is set and satisfies the predicate.</returns>
		public static bool SatisfiesAllowNull<TA>(this TA? source, Func<TA, bool> predicate) where TA : struct {
			// A null source gives false without calling the predicate.
			Check.NotNull(predicate, nameof(predicate));

			return source.HasValue && predicate(source.Value);
		}

		/// <summary>Projects the value of the <paramref name="source" /> by a predicate returning true in case of an unset value.</summary>
		/// <typeparam name="TA">The nullable value type.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="predicate">The predicate.</param>
		/// <returns><c>true</c> if the value is not set or satisfies the predicate.</returns>
		public static bool SatisfiesDisallowNull<TA>(this TA? source, Func<TA, bool> predicate) where TA : struct {
			// A null source gives true without calling the predicate. With a value, the result is
			// whatever the predicate returns.
			Check.NotNull(predicate, nameof(predicate));

			return (source.HasValue && predicate(source.Value)) || !source.HasValue;
		}
	}
}
