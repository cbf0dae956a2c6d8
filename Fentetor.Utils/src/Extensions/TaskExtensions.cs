using System;
using System.Threading.Tasks;

namespace Fentetor.Utils.Extensions {
	/// <summary>
	///     Contains additional methods for <c>Tasks</c>.
	/// </summary>
	public static class TaskExtensions {
		/// <summary>
		/// 	Projection of a Task result. Runs f when the task is complete.
		/// 	Use this for map-filter types of queries.
		/// </summary>
		public static async Task<TOut> Select<TIn,TOut>( this Task<TIn> task,  Func<TIn, TOut> f ) {
			// Exceptions from the task are rethrown here, and f never runs for a failed task.
			return f(await task);
		}
	}
}
