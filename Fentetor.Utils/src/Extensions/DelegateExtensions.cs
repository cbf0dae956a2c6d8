/*
 * Small functional helpers over delegates and expression trees. They give a lambda its delegate or
 * expression type, flip argument order, and handle null in predicates over nullable value types.
 * They also wrap a synchronous action as a task-returning function and apply a function or action
 * to a value in a chain.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Fentetor.Utils.Extensions
{
    public static class DelegateExtensions
    {
        /// <summary>
        /// Act, Fun and Expr each return their argument unchanged; the parameter type gives a
        /// lambda its delegate or expression type, so the result can be stored with var.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Action Act(Action action) => action;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Action<T> Act<T>(Action<T> action) => action;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Func<T> Fun<T>(Func<T> fn) => fn;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Func<TA, TB> Fun<TA, TB>(Func<TA, TB> fn) => fn;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Func<TA, TB, TC> Fun<TA, TB, TC>(Func<TA, TB, TC> fn) => fn;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Expression<Func<T>> Expr<T>(Expression<Func<T>> exp) => exp;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Expression<Func<TA, TB>> Expr<TA, TB>(Expression<Func<TA, TB>> exp) => exp;

        /// <summary>
        /// The expression ignores its input and returns the captured constant.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Expression<Func<TA, TB>> Const<TA, TB>(TB constValue) => @_ => constValue;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Action<T> Ignore<T>() => _ => { };

        /// <summary>
        /// Swaps the argument order; EnumerableFoldable uses this to adapt its element-first fold
        /// function to Aggregate.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Func<TB, TA, TC> Flip<TA, TB, TC>(this Func<TA, TB, TC> fn)
            => (b, a) => fn.Invoke(a, b);

        /// <summary>
        /// Null passes the resulting predicate; any other value goes through the original
        /// predicate.
        /// </summary>
        public static Func<T?, bool> AllowNull<T>(this Func<T, bool> predicate) where T : struct
            => a => (a != null && predicate.Invoke(a.Value)) || a == null;

        /// <summary>
        /// Null fails the resulting predicate; any other value goes through the original predicate.
        /// </summary>
        public static Func<T?, bool> DisallowNull<T>(this Func<T, bool> predicate) where T : struct
            => a => a != null && predicate.Invoke(a.Value);

#pragma warning disable AA0001 // Propagate Exceptions, Not Store Them
        /// <summary>
        /// The action runs synchronously when the returned function is invoked, and its exceptions
        /// are thrown to that caller instead of ending up in a faulted task.
        /// </summary>
        public static Func<Task> MkAsync(this Action action) => 
            () =>
            {
                action.Invoke();
                return Task.CompletedTask;
            };
#pragma warning restore AA0001 // Propagate Exceptions, Not Store Them

        /// <summary>
        /// Let returns the function's result, while Use runs the action for its side effect and
        /// returns the input itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TResult Let<TInput, TResult>(this TInput @this, Func<TInput, TResult> fun)
            => fun.Invoke(@this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TInput Use<TInput>(this TInput @this, Action<TInput> act)
        {
            act.Invoke(@this);
            return @this;
        }

        public static T Id<T>(T @this) => @this;
    }
}
