using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extension methods for <see cref="Exception" />.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Recursively builds a flattened list of all inner exceptions (including itself).
        /// Notable depth-first exploration of the inner exception stack of all aggregated exceptions.
        /// </summary>
        /// <param name="ex">A non-<c>null</c> <see cref="Exception" /> instance.</param>
        [NotNull, ItemNotNull]
        public static IEnumerable<Exception> FlattenStack([NotNull] this Exception ex) {
            // The argument is checked here, outside the iterator, so a null fails on the call and
            // not on first enumeration.
            Check.NotNull(ex, nameof(ex));
            return FlattenStackInternal(ex);
        }

        /// <summary>
        /// Depth-first, pre-order: each exception is yielded before its inner exceptions, so the
        /// outermost always comes first.
        /// </summary>
        [NotNull, ItemNotNull]
        private static IEnumerable<Exception> FlattenStackInternal([NotNull] Exception ex) {
            var aggregateException = ex as AggregateException;

            yield return ex;

            // An AggregateException is expanded through InnerExceptions; its InnerException is
            // then never visited separately.
            if (aggregateException != null) {
                foreach (var innerException in aggregateException.InnerExceptions)
                    foreach (var innerExceptionStackEntry in FlattenStackInternal(innerException))
                        yield return innerExceptionStackEntry;
            }
            else if (ex.InnerException != null) {
                foreach (var innerExceptionStackEntry in FlattenStackInternal(ex.InnerException))
                    yield return innerExceptionStackEntry;
            }
        }

        /// <summary>
        /// Indicates whether any of the given predicates matches any exception of a top-down traversal of the
        /// exception's inner exception stack.
        /// </summary>
        /// <param name="ex">The exception to check.</param>
        /// <param name="predicates">The predicates to match.</param>
        /// <returns><c>true</c> if the predicates match the given exception, otherwise <c>false</c></returns>
        /// <example>
        /// <code>
        /// // E.g.: Checking whether an AggregateException was possibly caused by an OperationCanceledException:
        /// if (ex.ExceptionStackMatches(innerEx => innerEx is OperationCanceledException)) {
        ///     Log.WarnFormat("Task '{0}' was canceled.", sender);
        /// }
        /// </code>
        /// </example>
        public static bool ExceptionStackMatches(
            [NotNull] this Exception ex,
            [NotNull, ItemNotNull] params Func<Exception, bool>[] predicates)
        {
            // Folds all predicates into one OR, seeded with false, so an empty predicate array
            // never matches anything.
            var combinedPredicate = predicates.Aggregate(
                new Func<Exception, bool>(_ => false),
                (acc, predicate) => new Func<Exception, bool>(
                    e => acc(e) || predicate(e)));

            // Any stops at the first match, so the lazy traversal visits no further exceptions
            // after that.
            return ex
                .FlattenStack()
                .Any(combinedPredicate);
        }

        /// <summary>
        /// Helper to create a predicate that matches when the provided <paramref name="predicate" /> match for a given
        /// exception of type <typeparamref name="TEx" />.
        /// </summary>
        /// <typeparam name="TEx">The exception type.</typeparam>
        /// <param name="predicate">The predicate to match.</param>
        [NotNull]
        public static Func<Exception, bool> ExceptionMatcher<TEx>([NotNull] Func<TEx, bool> predicate)
            where TEx : Exception
        {
            // A non-TEx exception short-circuits to false, so the typed predicate only ever sees
            // TEx instances.
            return ex => ex is TEx castEx && predicate(castEx);
        }
    }
}
