/*
 * Builds an expression that tests an int against the raw value that wrapped.From derives from the
 * wrapped id.
 */
using System;
using System.Linq.Expressions;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
	public static class WrappedExtensions {
		public static Expression<Func<int, bool>> EqualsFilter<TWrap, TIWrapped>(this TWrap wrappedId, TIWrapped wrapped) 
			where TWrap : struct
			where TIWrapped : struct, IWrapped<TWrap, int> {
			var rawId = wrapped.From(wrappedId);

			return t => t == rawId;
		}
	}
}
