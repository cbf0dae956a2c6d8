using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fentetor.Utils.Extensions {
	public static class Tasks {
		/// <summary>
		/// Used to run Async code in otherwise sync modules. Avoids deadlocking and rethrows exceptions.
		/// </summary>
		/// <typeparam name="T">Result of the task</typeparam>
		/// <param name="taskFactory">lambda with the code to run</param>
		/// <returns>result of the task</returns>
		public static T RunSync<T>(Func<Task<T>> taskFactory) {
			// Starting the work with Task.Run places it on the thread pool, outside the caller's
			// synchronization context. This way its continuations do not wait on a thread that is
			// blocked here. GetAwaiter().GetResult() rethrows the original exception rather than
			// wrapping it in an AggregateException.
			return Task.Run(Core).GetAwaiter().GetResult();

			// The factory is invoked inside the pool thread, so even its synchronous part runs off
			// the caller's context.
			async Task<T> Core() => await taskFactory();
		}

		/// <summary>
		/// Used to run Async code in otherwise sync modules. Avoids deadlocking and rethrows exceptions.
		/// </summary>
		/// <param name="taskFactory">Lambda with the code to run.</param>
		/// <returns>void</returns>
		public static void RunSync(Func<Task> taskFactory) {
			// Same approach as the generic overload: pool thread, blocking wait, original
			// exception rethrown.
			Task.Run(Core).GetAwaiter().GetResult();
			
			// Wrapping the factory this way makes even a synchronous throw surface through the
			// task.
			async Task Core() => await taskFactory();
		}
		
		/// <summary>Waits for all <paramref name="taskParams"/> to complete, but returns early when cancellation is requested.</summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="taskParams">The tasks to wait for.</param>
		/// <returns>A task that represents a <see cref="Task.WhenAll"/> of <paramref name="taskParams"/> task that also finishes when cancellation occurs.</returns>
		public static Task WhenAllCancelable(CancellationToken cancellationToken, params Task[] taskParams) =>
			WhenAllCancelableCore(Task.WhenAll(taskParams), cancellationToken);

		private static async Task WhenAllCancelableCore(Task all, CancellationToken cancellationToken) {
			if (await Task.WhenAny(all, Task.Delay(-1, cancellationToken)).ConfigureAwait(false) == all)
				await all.ConfigureAwait(false);
		}

		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2)> WhenAll<T1, T2>(Task<T1> t1, Task<T2> t2) {
			// The results are read only after WhenAll has completed, so Result never blocks here.
			// If any task faults, the await throws the first exception before any Result is read.
			await Task.WhenAll(t1, t2).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3)> WhenAll<T1, T2, T3>(Task<T1> t1, Task<T2> t2, Task<T3> t3) {
			// Same approach as the two-task overload: await all, then read results that are
			// already finished.
			await Task.WhenAll(t1, t2, t3).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4)> WhenAll<T1, T2, T3, T4>(Task<T1> t1, Task<T2> t2, Task<T3> t3, Task<T4> t4) {
			// The tasks have already been started by the caller. This only waits and collects, in
			// the order given.
			await Task.WhenAll(t1, t2, t3, t4).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5)> WhenAll<T1, T2, T3, T4, T5>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <typeparam name="T6">The type of the sixth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <param name="t6">The sixth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5, T6)> WhenAll<T1, T2, T3, T4, T5, T6>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5, 
			Task<T6> t6) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5, t6).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result, 
				t6.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <typeparam name="T6">The type of the sixth task.</typeparam>
		/// <typeparam name="T7">The type of the seventh task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <param name="t6">The sixth task.</param>
		/// <param name="t7">The seventh task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5, T6, T7)> WhenAll<T1, T2, T3, T4, T5, T6, T7>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5, 
			Task<T6> t6, 
			Task<T7> t7) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5, t6, t7).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result, 
				t6.Result, 
				t7.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <typeparam name="T6">The type of the sixth task.</typeparam>
		/// <typeparam name="T7">The type of the seventh task.</typeparam>
		/// <typeparam name="T8">The type of the eigth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <param name="t6">The sixth task.</param>
		/// <param name="t7">The seventh task.</param>
		/// <param name="t8">The eigth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5, T6, T7, T8)> WhenAll<T1, T2, T3, T4, T5, T6, T7, T8>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5, 
			Task<T6> t6, 
			Task<T7> t7, 
			Task<T8> t8) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5, t6, t7, t8).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result, 
				t6.Result, 
				t7.Result, 
				t8.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <typeparam name="T6">The type of the sixth task.</typeparam>
		/// <typeparam name="T7">The type of the seventh task.</typeparam>
		/// <typeparam name="T8">The type of the eigth task.</typeparam>
		/// <typeparam name="T9">The type of the ninth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <param name="t6">The sixth task.</param>
		/// <param name="t7">The seventh task.</param>
		/// <param name="t8">The eigth task.</param>
		/// <param name="t9">The ninth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5, T6, T7, T8, T9)> WhenAll<T1, T2, T3, T4, T5, T6, T7, T8, T9>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5, 
			Task<T6> t6, 
			Task<T7> t7, 
			Task<T8> t8,
			Task<T9> t9) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5, t6, t7, t8, t9).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result, 
				t6.Result, 
				t7.Result, 
				t8.Result, 
				t9.Result
			);
		}
		
		/// <summary>Waits for all tasks to complete and returns the task wrapped as an in-order tuple of their results.</summary>
		/// <typeparam name="T1">The type of the first task.</typeparam>
		/// <typeparam name="T2">The type of the second task.</typeparam>
		/// <typeparam name="T3">The type of the third task.</typeparam>
		/// <typeparam name="T4">The type of the fourth task.</typeparam>
		/// <typeparam name="T5">The type of the fifth task.</typeparam>
		/// <typeparam name="T6">The type of the sixth task.</typeparam>
		/// <typeparam name="T7">The type of the seventh task.</typeparam>
		/// <typeparam name="T8">The type of the eigth task.</typeparam>
		/// <typeparam name="T9">The type of the ninth task.</typeparam>
		/// <typeparam name="T10">The type of the tenth task.</typeparam>
		/// <param name="t1">The first task.</param>
		/// <param name="t2">The second task.</param>
		/// <param name="t3">The third task.</param>
		/// <param name="t4">The fourth task.</param>
		/// <param name="t5">The fifth task.</param>
		/// <param name="t6">The sixth task.</param>
		/// <param name="t7">The seventh task.</param>
		/// <param name="t8">The eigth task.</param>
		/// <param name="t9">The ninth task.</param>
		/// <param name="t10">The tenth task.</param>
		/// <returns>The tasks' results.</returns>
		public static async Task<(T1, T2, T3, T4, T5, T6, T7, T8, T9, T10)> WhenAll<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(
			Task<T1> t1, 
			Task<T2> t2, 
			Task<T3> t3, 
			Task<T4> t4, 
			Task<T5> t5, 
			Task<T6> t6, 
			Task<T7> t7, 
			Task<T8> t8,
			Task<T9> t9,
			Task<T10> t10) {
			// Same approach as the other overloads; Result does not block after the await.
			await Task.WhenAll(t1, t2, t3, t4, t5, t6, t7, t8, t9, t10).ConfigureAwait(false);

			return (
				t1.Result, 
				t2.Result, 
				t3.Result, 
				t4.Result, 
				t5.Result, 
				t6.Result, 
				t7.Result, 
				t8.Result, 
				t9.Result,
				t10.Result
			);
		}
	}
}
