using System;

namespace Fentetor.Utils.Extensions {
	public static class TupleExtensions {
		/// <summary>Projects the first value of the tuple to another value while leaving the other unchanged.</summary>
		/// <typeparam name="TA">The old type.</typeparam>
		/// <typeparam name="TB">The type to leave unchanged.</typeparam>
		/// <typeparam name="TC">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static Tuple<TC, TB> MapFirst<TA, TB, TC>(this Tuple<TA, TB> pair, Func<TA, TC> selector) {
			// Reference tuples are checked for null. The value-tuple overloads below need only the
			// selector check.
			Check.NotNull(pair, nameof(pair));
			Check.NotNull(selector, nameof(selector));

			return Tuple.Create(selector(pair.Item1), pair.Item2);
		}

		/// <summary>Projects the first value of the tuple to another value while leaving the other unchanged.</summary>
		/// <typeparam name="TA">The old type.</typeparam>
		/// <typeparam name="TB">The type to leave unchanged.</typeparam>
		/// <typeparam name="TC">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static (TC, TB) MapFirst<TA, TB, TC>(this (TA, TB) pair, Func<TA, TC> selector) {
			Check.NotNull(selector, nameof(selector));

			return (selector(pair.Item1), pair.Item2);
		}

		/// <summary>Projects the second value of the tuple to another value while leaving the other unchanged.</summary>
		/// <typeparam name="TA">The type to leave unchanged.</typeparam>
		/// <typeparam name="TB">The old type.</typeparam>
		/// <typeparam name="TC">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static Tuple<TA, TC> MapSecond<TA, TB, TC>(this Tuple<TA, TB> pair, Func<TB, TC> selector) {
			Check.NotNull(pair, nameof(pair));
			Check.NotNull(selector, nameof(selector));

			return Tuple.Create(pair.Item1, selector(pair.Item2));
		}

		/// <summary>Projects the second value of the tuple to another value while leaving the other unchanged.</summary>
		/// <typeparam name="TA">The type to leave unchanged.</typeparam>
		/// <typeparam name="TB">The old type.</typeparam>
		/// <typeparam name="TC">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static (TA, TC) MapSecond<TA, TB, TC>(this (TA, TB) pair, Func<TB, TC> selector) {
			Check.NotNull(selector, nameof(selector));

			return (pair.Item1, selector(pair.Item2));
		}

		/// <summary>Projects both values of the tuple, the first and the second to the same other type.</summary>
		/// <typeparam name="TA">The old type.</typeparam>
		/// <typeparam name="TB">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static Tuple<TB, TB> MapAll<TA, TB>(this Tuple<TA, TA> pair, Func<TA, TB> selector) {
			Check.NotNull(pair, nameof(pair));
			Check.NotNull(selector, nameof(selector));

			return Tuple.Create(selector(pair.Item1), selector(pair.Item2));
		}

		/// <summary>Projects both values of the tuple, the first and the second to the same other type.</summary>
		/// <typeparam name="TA">The old type.</typeparam>
		/// <typeparam name="TB">The new type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector">The maping function.</param>
		/// <returns>A new tuple.</returns>
		public static (TB, TB) MapAll<TA, TB>(this (TA, TA) pair, Func<TA, TB> selector) {
			Check.NotNull(selector, nameof(selector));

			return (selector(pair.Item1), selector(pair.Item2));
		}

		/// <summary>Projects both values of the tuple, the first and the second to another value each.</summary>
		/// <typeparam name="TA">The old first type.</typeparam>
		/// <typeparam name="TB">The old second type.</typeparam>
		/// <typeparam name="TNewA">The new first type.</typeparam>
		/// <typeparam name="TNewB">The new second type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector1">The maping function of the first value.</param>
		/// <param name="selector2">The maping function of the second value.</param>
		/// <returns>A new tuple.</returns>
		public static Tuple<TNewA, TNewB> MapBoth<TA, TB, TNewA, TNewB>(this Tuple<TA, TB> pair, Func<TA, TNewA> selector1, Func<TB, TNewB> selector2) {
			Check.NotNull(pair, nameof(pair));
			Check.NotNull(selector1, nameof(selector1));
			Check.NotNull(selector2, nameof(selector2));

			return Tuple.Create(selector1(pair.Item1), selector2(pair.Item2));
		}

		/// <summary>Projects both values of the tuple, the first and the second to another value each.</summary>
		/// <typeparam name="TA">The old first type.</typeparam>
		/// <typeparam name="TB">The old second type.</typeparam>
		/// <typeparam name="TNewA">The new first type.</typeparam>
		/// <typeparam name="TNewB">The new second type.</typeparam>
		/// <param name="pair">The tuple to work on.</param>
		/// <param name="selector1">The maping function of the first value.</param>
		/// <param name="selector2">The maping function of the second value.</param>
		/// <returns>A new tuple.</returns>
		public static (TNewA, TNewB) MapBoth<TA, TB, TNewA, TNewB>(this (TA, TB) pair, Func<TA, TNewA> selector1, Func<TB, TNewB> selector2) {
			Check.NotNull(selector1, nameof(selector1));
			Check.NotNull(selector2, nameof(selector2));

			return (selector1(pair.Item1), selector2(pair.Item2));
		}
		
		/// <summary>
		/// Returns the smaller value first. Equal values keep their order.
		/// </summary>
		public static (T, T) Sort<T>(this (T, T) tuple) where T : IComparable<T> {
			var (fst, snd) = (tuple.Item1, tuple.Item2);
			Swap(ref fst, ref snd);
			
			return (fst, snd);
		}

		private static void Swap<T>(ref T fst, ref T snd) where T : IComparable<T> {
			// Values are swapped only when the first is strictly greater, so equal values are
			// never swapped. A null first value of a reference type throws here.
			if (fst.CompareTo(snd) <= 0) { return; }
			var temp = fst;
			fst = snd;
			snd = temp;
		}
	}
}
