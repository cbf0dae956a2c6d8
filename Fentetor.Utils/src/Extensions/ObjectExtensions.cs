using System;
using System.Runtime.CompilerServices;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
	/// <summary>
	///     Contains extension methods for System.Object.
	/// </summary>
	public static class ObjectExtensions {
		/// <summary>
		///     Makes sure that two things are possible
		///     1) condition is satisfied and we have a reference we can read
		///     2) condition is not satisfied and object is discarded
		/// </summary>
		/// <typeparam name="T">The specified type</typeparam>
		/// <param name="this">This instance</param>
		/// <param name="predicate">The guard</param>
		/// <returns>Option instance wrapping either here instance or nothing</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Maybe<T> Ensure<T>(this T @this, Func<T, bool> predicate) => predicate(@this) ? Maybe.Some(@this) : Maybe.None();
	}
}
