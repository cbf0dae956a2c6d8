using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.Utils.Extensions
{
  public static class EnumerableExtensions
  {
    //
    // Summary:
    //     Computes the sum of a sequence of a System.TimeSpan.
    //
    // Parameters:
    //   source:
    //     A sequence of values to calculate the sum of.
    //
    // Returns:
    //     The sum of the values in the sequence. Returns Zero if the source is empty.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source is null.
    //
    // Exceptions:
    //   T:System.OverflowException:
    //     The sum is too large to represent as a System.TimeSpan.
    public static TimeSpan Sum(this IEnumerable<TimeSpan> source)
    {
      Check.NotNull(source);

      // Aggregate returns the seed for an empty source. TimeSpan addition throws OverflowException
      // once the running total leaves TimeSpan's range.
      return  source.Aggregate(TimeSpan.Zero,(acc, cur) => acc + cur);
    }

    //
    // Summary:
    //     Computes the sum of the sequence of System.TimeSpan values that are obtained
    //     by invoking a transform function on each element of the input sequence.
    //
    // Parameters:
    //   source:
    //     A sequence of values that are used to calculate a sum.
    //
    //   selector:
    //     A transform function to apply to each element.
    //
    // Returns:
    //     The sum of the projected values.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source or selector is null.
    //
    // Exceptions:
    //   T:System.OverflowException:
    //     The sum is too large to represent as a System.TimeSpan.
    public static TimeSpan Sum<T>(this IEnumerable<T> source, Func<T, TimeSpan> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      // This resolves to the TimeSpan Sum overload above, so the same empty and overflow rules
      // apply.
      return source.Select(selector).Sum();
    }

    //
    // Summary:
    //     Computes the sum of a sequence of a NodaTime.Duration.
    //
    // Parameters:
    //   source:
    //     A sequence of values to calculate the sum of.
    //
    // Returns:
    //     The sum of the values in the sequence. Returns NodaTime.Duration.Zero if the
    //     source is empty.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source is null.
    //
    // Exceptions:
    //   T:System.OverflowException:
    //     The sum is too large to represent as a NodaTime.Duration.
    public static Duration Sum(this IEnumerable<Duration> source)
    {
      Check.NotNull(source);

      // An empty source returns the seed, Duration.Zero.
      return source.Aggregate(Duration.Zero,(acc, cur) => acc + cur);
    }

    //
    // Summary:
    //     Computes the sum of the sequence of NodaTime.Duration values that are obtained
    //     by invoking a transform function on each element of the input sequence.
    //
    // Parameters:
    //   source:
    //     A sequence of values that are used to calculate a sum.
    //
    //   selector:
    //     A transform function to apply to each element.
    //
    // Returns:
    //     The sum of the projected values.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source or selector is null.
    //
    //   T:System.OverflowException:
    //     The sum is too large to represent as a NodaTime.Duration.
    public static Duration Sum<T>(this IEnumerable<T> source, Func<T, Duration> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      // This resolves to the Duration Sum overload above.
      return source.Select(selector).Sum();
    }

    //
    // Summary:
    //     Returns distinct elements from a sequence by using a specified System.Func`2
    //     to get the key for comparison.
    //
    // Parameters:
    //   source:
    //     The sequence to remove duplicate elements from.
    //
    //   keySelector:
    //     A function to extract the key for comparison.
    //
    // Type parameters:
    //   TSource:
    //     The type of the elements of source.
    //
    //   TKey:
    //     The type of key to distinguish elements by.
    //
    // Returns:
    //     An System.Collections.Generic.IEnumerable`1 that contains distinct elements
    //     from the source sequence.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source or keySelector is null.
    public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
    {
      Check.NotNull(source);
      Check.NotNull(keySelector);

      // GroupBy reads the whole source before returning the first element. It keeps the first
      // element seen for each key and orders the results by the first occurrence of each key.
      return
        source.GroupBy(keySelector)
          .Select(g => g.First());
    }

    //
    // Summary:
    //     Returns distinct elements from a sequence by using a specified System.Func`2
    //     to get the key for comparison.
    //
    // Parameters:
    //   source:
    //     The sequence to remove duplicate elements from.
    //
    //   keySelector:
    //     A function to extract the key for comparison.
    //
    //   comparer:
    //     An System.Collections.Generic.IEqualityComparer`1 to compare values.
    //
    // Type parameters:
    //   TSource:
    //     The type of the elements of source.
    //
    //   TKey:
    //     The type of key to distinguish elements by.
    //
    // Returns:
    //     An System.Collections.Generic.IEnumerable`1 that contains distinct elements
    //     from the source sequence.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source or keySelector is null.
    public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer)
    {
      Check.NotNull(source);
      Check.NotNull(keySelector);
      Check.NotNull(comparer);

      // The same rules as the overload above apply, with keys compared by comparer.
      return
        source.GroupBy(keySelector, comparer)
          .Select(g => g.First());
    }

    //
    // Summary:
    //     Returns the elements of the specified sequence or the specified default valuesin
    //     a singleton collection if the sequence is empty.
    //
    // Parameters:
    //   source:
    //     The sequence to return a default value for if it is empty.
    //
    //   defaultValues:
    //     The values to return if the sequence is empty.
    //
    // Type parameters:
    //   TSource:
    //     The type of the elements of source.
    //
    // Returns:
    //     An System.Collections.Generic.IEnumerable`1 object that contains defaultValuesif
    //     source is empty; otherwise, source.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source is null.
    public static IEnumerable<T> DefaultsIfEmpty<T>(this IEnumerable<T> source, params T[] defaultValues)
    {
      // This is an iterator method, so these null checks run on the first enumeration, not at the
      // call.
      Check.NotNull(source);
      Check.NotNull(defaultValues);

      // The first MoveNext decides the branch, so source is enumerated only once and the defaults
      // are used only when it yields nothing.
      using (var e = source.GetEnumerator())
        if (e.MoveNext()) do
            yield return e.Current;
          while (e.MoveNext());
        else
          foreach (var val in defaultValues)
            yield return val;
    }

    /// <summary>
    /// Converts <see cref="IEnumerable{T}"/> into <see cref="HashSet{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>HashSet instance.</returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown when <see cref="source"/> is <c>null</c>.
    /// </exception>
    public static HashSet<T> ToSet<T>(this IEnumerable<T> source)
    {
      Check.NotNull(source);

      // Duplicates under the default comparer are collapsed, and the first occurrence is the one
      // kept.
      return new HashSet<T>(source, EqualityComparer<T>.Default);
    }

    /// <summary>
    /// Converts <see cref="IEnumerable{T}" /> into <see cref="HashSet{T}" />.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="equalityComparer">
    /// The custom equality comparer to compare <see cref="T" /> instances lambda-style.
    /// </param>
    /// <returns>
    /// HashSet instance.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown when <see cref="source" /> is <c>null</c> or <see cref="equalityComparer" /> is <c>null</c>.
    /// </exception>
    public static HashSet<T> ToSet<T>(this IEnumerable<T> source, Func<T, T, bool> equalityComparer)
    {
      Check.NotNull(source);
      Check.NotNull(equalityComparer);

      return source.ToSet(LambdaEqualityComparer.Create(equalityComparer));
    }

    /// <summary>
    /// Converts <see cref="IEnumerable{T}" /> into <see cref="HashSet{T}" />.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="equalityComparer">The equality comparer.</param>
    /// <returns>
    /// HashSet instance.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown when <see cref="source" /> is <c>null</c> or <see cref="equalityComparer" /> is <c>null</c>.
    /// </exception>
    public static HashSet<T> ToSet<T>(this IEnumerable<T> source, IEqualityComparer<T> equalityComparer)
    {
      Check.NotNull(source);
      Check.NotNull(equalityComparer);

      return new HashSet<T>(source, equalityComparer);
    }

    /// <summary>
    /// Partitions the sequence of <see cref="Either{TLeft,TRight}"/> into the sequence of
    /// <see cref="TLeft"/> and the sequence of <see cref="TRight"/>.
    /// </summary>
    /// <typeparam name="TLeft">Left type of either.</typeparam>
    /// <typeparam name="TRight">Right type of either.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>A tuple of the left values and the right values.</returns>
    public static (IReadOnlyCollection<TLeft>, IReadOnlyCollection<TRight>) PartitionEither<TLeft, TRight>(this IEnumerable<Either<TLeft, TRight>> source)
    {
      Check.NotNull(source);

      var lefts = new List<TLeft>();
      var rights = new List<TRight>();

      // Each element goes to exactly one list, and both lists keep source order.
      foreach (var e in source)
        e.Match(lefts.Add, rights.Add);

      return (lefts, rights);
    }

    /// <summary>
    /// Breaks <see cref="source"/> into a <see cref="Tuple{T1,T2}"/> of lists using a selector.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selector">The filter.</param>
    /// <returns><see cref="Tuple{T1,T2}"/> of items.</returns>
    public static Tuple<List<T>, List<T>> Partition<T>(this IEnumerable<T> source, Func<T, bool> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      var left = new List<T>();
      var right = new List<T>();

      // Items for which selector returns true go to Item1, and the rest go to Item2.
      foreach (var item in source)
        (selector(item) ? left : right).Add(item);

      return Tuple.Create(left, right);
    }

    /// <summary>
    /// Breaks <see cref="source"/> into a <see cref="Tuple{T1,T2}"/> of readonly lists using a selector.
    /// </summary>
    /// <typeparam name="T">Type of the item.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selector">The selector.</param>
    /// <returns>Tuple with two list containers.</returns>
    public static Tuple<IReadOnlyList<T>, IReadOnlyList<T>> PartitionReadonly<T>(this IEnumerable<T> source, Func<T, bool> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      var (left, right) = source.Partition(selector);

      return Tuple.Create((IReadOnlyList<T>) left, (IReadOnlyList<T>) right);
    }

    /// <summary>
    /// Partitions the sequence of <see cref="Maybe{T}"/> to the sequence of something, and failed sequence of <see cref="TA"/>.
    /// </summary>
    /// <typeparam name="TA">The original type.</typeparam>
    /// <typeparam name="TB">The destination type of maybe failures.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selector">The maybe selector.</param>
    /// <returns>A tuple of sequence of values and sequence of failed elements.</returns>
    public static (IReadOnlyList<TB> maybes, IReadOnlyList<TA> fails) PartitionMaybe<TA, TB>(this IEnumerable<TA> source, Func<TA, Maybe<TB>> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      var maybes = new List<TB>();
      var fails = new List<TA>();

      foreach (var x in source)
      {
        // The selector runs once per element, and failures keep the original input element.
        if (selector(x).TryGet(out var y))
          maybes.Add(y);
        else
          fails.Add(x);
      }

      return (maybes, fails);
    }

    /// <summary>
    /// Extracts values of nullable values sequence and relies on the effect that nullables are lifted.
    /// </summary>
    /// <typeparam name="T">The type of nullable.</typeparam>
    /// <param name="source">The source enumerable with nullables.</param>
    /// <returns>Values of a nullable.</returns>
    public static IEnumerable<T> CollectValues<T>(this IEnumerable<T?> source) where T: struct
    {
      Check.NotNull(source);

      foreach (var item in source)
        if (item.HasValue)
          yield return item.Value;
    }

    /// <summary>
    /// Converts sequence of <see cref="Maybe{T}"/> into sequence of <see cref="T"/> values by filtering out
    /// undefined <see cref="Maybe{T}"/> and converting defined sequences of <see cref="Maybe{T}"/> to sequence of <see cref="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <typeparam name="TI">The type of the <see cref="Maybe{T}"/> element.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="maybeSelector">Selects <see cref="Maybe{T}"/> type from the <see cref="T"/> type.</param>
    /// <returns>The sequence of the values.</returns>
    public static IEnumerable<T> CollectValues<T, TI>(this IEnumerable<T> source,
      Func<T, Maybe<TI>> maybeSelector)
    {
      Check.NotNull(source);
      Check.NotNull(maybeSelector);

      // This returns the original items whose selector result is defined, not the values inside
      // the Maybe. The selector runs again on every enumeration of the result.
      return source.Select(item => new { item, maybeItem = maybeSelector(item) })
        .Where(a => a.maybeItem.IsSome())
        .Select(a => a.item);
    }

    /// <summary>
    /// Collects the values of the nullables getting from the <see cref="T"/> sequence using selector.
    /// T is not nullable, just nullable type getter.
    /// </summary>
    /// <typeparam name="T">The non-nullable type.</typeparam>
    /// <typeparam name="TA">The type of the nullable.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selector">The selector from non-nullable to nullable T.</param>
    /// <returns>The sequence of no-nullable values.</returns>
    public static IEnumerable<TA> CollectValues<T, TA>(this IEnumerable<T> source, Func<T, TA?> selector) where TA : struct
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      foreach (var item in source)
      {
        var result = selector(item);
        if (result.HasValue)
          yield return result.Value;
      }
    }

    /// <summary>
    /// Collects the values of the <see cref="Maybe{T}"/> and filters undefined values.
    /// </summary>
    /// <typeparam name="T">The type of maybe.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The enumerable sequence of values.</returns>
    public static IEnumerable<T> CollectValues<T>(this IEnumerable<Maybe<T>> source)
    {
      Check.NotNull(source);

      foreach (var a in source)
        if (a.TryGet(out var x))
          yield return x;
    }

    /// <summary>
    /// Collects the values of the tasks of the same type after they are completed.
    /// </summary>
    /// <typeparam name="T">The type of values.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The values when all are completed.</returns>
    public static async Task<IReadOnlyCollection<T>> CollectValues<T>(this IEnumerable<Task<T>> source)
    {
      Check.NotNull(source);

      // The tasks are materialised once so they are created a single time, because enumerating a
      // lazy Select twice would start every task again. Results follow source order, not
      // completion order.
      var tasks = source.ToList();

      // If any task faults or is cancelled, awaiting WhenAll throws and no results are returned.
      // Otherwise every task has finished, so GetResult below does not block.
      await Task.WhenAll(tasks);

      return tasks.Where(task => task.IsCompleted).Select(task => task.GetAwaiter().GetResult()).ToList();
    }

    /// <summary>
    /// Partitions the sequence of <see cref="Either{TLeft,TRight}"/> into the tuple of sequences of <see cref="TLeft"/> and <see cref="TRight"/>
    /// by filtering out the container type.
    /// </summary>
    /// <typeparam name="TLeft">The first type.</typeparam>
    /// <typeparam name="TRight">The second type.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The tuple of sequences.</returns>
    public static Tuple<List<TLeft>, List<TRight>> PartitionValues<TLeft, TRight>(
      this IEnumerable<Either<TLeft, TRight>> source)
    {
      Check.NotNull(source);

      var first = new List<TLeft>();
      var second = new List<TRight>();

      foreach (var e in source)
        e.Match(first.Add, second.Add);

      return Tuple.Create(first, second);
    }

    /// <summary>
    /// Sequences the monad.
    /// </summary>
    /// <typeparam name="T">The type of the maybe.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>Some sequence of elements if all of them are success of none.</returns>
    public static Maybe<List<T>> Sequence<T>(this IEnumerable<Maybe<T>> source)
    {
      Check.NotNull(source);

      var list = new List<T>();
      // The first None stops enumeration, so later elements are never read.
      foreach (var maybe in source)
        if (maybe.TryGet(out var elem))
          list.Add(elem);
        else
          return Maybe.None();

      // An empty source never reaches the None branch, so the result then wraps an empty list.
      return list;
    }

    /// <summary>
    /// Breaks the sequence at the first element satisfying the selector.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selector">The filter.</param>
    /// <returns>Pair of the list of elements before the first satisfying one and the list of the rest.</returns>
    public static Tuple<List<T>, List<T>> Break<T>(this IEnumerable<T> source, Func<T, bool> selector)
    {
      Check.NotNull(source);
      Check.NotNull(selector);

      var left = new List<T>();
      var right = new List<T>();

      // Once the selector returns true, flag stays set and the selector is not called for later
      // items. The matching item itself goes to the right list. For 1, 2, 5, 3 with x > 4 the
      // result is (1, 2) and (5, 3), and if nothing matches, everything ends up on the left.
      var flag = false;
      foreach (var item in source)
      {
        if (!flag)
          flag = selector(item);

        (flag ? right : left).Add(item);
      }

      return Tuple.Create(left, right);
    }

    /// <summary>
    /// Returns first item as maybe.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>Maybe item.</returns>
    public static Maybe<T> MaybeFirst<T>(this IEnumerable<T> source)
    {
      Check.NotNull(source);

      if (source is IList<T> list)
        return list.Any() ? Maybe.Some(list[0]) : Maybe.None<T>();

      using (var enumerable = source.GetEnumerator())
        return enumerable.MoveNext() ? Maybe.Some(enumerable.Current) : Maybe.None<T>();
    }

    /// <summary>
    /// Returns first item as maybe with a condition.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="predicate">The predicate.</param>
    /// <returns>Maybe item.</returns>
    public static Maybe<T> MaybeFirst<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
      Check.NotNull(source);
      Check.NotNull(predicate);

      foreach (var item in source)
        if (predicate(item))
          return Maybe.Some(item);

      return Maybe.None<T>();
    }

    /// <summary>
    /// Applies filter returning <see cref="Maybe{T}"/> until the value is received and then returns <see cref="Maybe.Some{T}"/>
    /// with this value. If all filters fail <see cref="Maybe.None{T}"/> value is returned.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <typeparam name="TOut">The type of the result.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="filter">The maybe filter.</param>
    /// <returns><see cref="Maybe{T}"/> value.</returns>
    /// <exception cref="ArgumentNullException">
    /// The <see cref="source"/> is <see langword="null" />.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The <see cref="filter"/> is <see langword="null" />.
    /// </exception>
    public static Maybe<TOut> MaybeFirst<T, TOut>(this IEnumerable<T> source, Func<T, Maybe<TOut>> filter)
    {
      Check.NotNull(source);
      Check.NotNull(filter);

      foreach (var item in source)
      {
        var value = filter(item);
        if (value.IsDefined())
          return value;
      }

      return Maybe.None();
    }

    /// <summary>
    /// Returns last item as maybe.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>Maybe item.</returns>
    public static Maybe<T> MaybeLast<T>(this IEnumerable<T> source)
    {
      Check.NotNull(source);

      // Lists are read by index without walking their elements.
      if (source is IList<T> list)
        return list.Count > 0 ? Maybe.Some(list[list.Count - 1]) : Maybe.None<T>();
      // Other sources are walked to the end, so an endless sequence never returns.
      using (var enumerable = source.GetEnumerator())
      {
        if (!enumerable.MoveNext())
          return Maybe.None<T>();

        var last = enumerable.Current;

        while (enumerable.MoveNext())
          last = enumerable.Current;

        return Maybe.Some(last);
      }
    }

    /// <summary>
    /// Returns last item as maybe with a condition. Iterates the whole enumerable for a case when a predicate
    /// performs partial elements selection.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="predicate">The predicate.</param>
    /// <returns>Maybe item.</returns>
    public static Maybe<T> MaybeLast<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
      Check.NotNull(source);
      Check.NotNull(predicate);

      T lastOccurrence = default;
      // A match is recorded separately because lastOccurrence starts as default, and a genuine
      // matching element could equal that default.
      var flag = false;
      foreach (var item in source)
      {
        if (!predicate(item))
          continue;

        lastOccurrence = item;
        flag = true;
      }

      return flag ? Maybe.Some(lastOccurrence) : Maybe.None<T>();

    }

    /// <summary>
    /// Generates a sequence of values. It is special sort of Fold.
    /// </summary>
    /// <typeparam name="TState">The type of state.</typeparam>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="initialState">The initial state.</param>
    /// <param name="condition">The stop condition.</param>
    /// <param name="iterate">The transformation function.</param>
    /// <param name="resultSelector">The result selector.</param>
    /// <returns></returns>
    public static IEnumerable<TResult> Generate<TState, TResult>(this TState initialState, Func<TState, bool> condition,
      Func<TState, TState> iterate, Func<TState, TResult> resultSelector)
    {
      Check.NotNull(condition);
      Check.NotNull(iterate);
      Check.NotNull(resultSelector);

      // condition is tested before each element, so an initial state that fails gives an empty
      // sequence. iterate runs only when the consumer asks for the next element. Starting from 1
      // with x < 10 and x * 2, this yields 1, 2, 4, 8. If condition never fails, the sequence is
      // endless.
      var state = initialState;
      while (condition(state))
      {
        yield return resultSelector(state);
        state = iterate(state);
      }
    }

    /// <summary>
    /// Generates a sequence of states. It is special sort of List.FoldR.
    /// </summary>
    /// <typeparam name="TState">The type of state.</typeparam>
    /// <param name="initialState">The initial state.</param>
    /// <param name="condition">The stop condition.</param>
    /// <param name="iterate">The transformation function.</param>
    /// <returns></returns>
    public static IEnumerable<TState> Generate<TState>(this TState initialState, Func<TState, bool> condition,
      Func<TState, TState> iterate)
    {
      Check.NotNull(condition);
      Check.NotNull(iterate);

      // The same rules as the overload above apply, except that the states themselves are yielded.
      var state = initialState;
      while (condition(state))
      {
        yield return state;
        state = iterate(state);
      }
    }

    /// <summary>
    /// Splits a sequence into fixed length overlapping chunks. Can be used
    /// for numerical computing (i.e. for input/output feeds).
    /// <example>
    /// For:
    /// <code>
    /// "The quick brown dog".ToCharArray().Window(size: 5);
    /// </code>
    /// Gives:
    /// <code>
    /// { 'T','h','e',' ','q' },
    /// { 'h','e',' ','q','u' },
    /// { 'e',' ','q','u','i' }, 
    /// { ' ','q','u','i','c' },
    /// { 'q','u','i','c','k' },
    /// { 'u','i','c','k',' ' },
    /// { 'i','c','k',' ','b' },
    /// { 'c','k',' ','b','r' },
    /// { 'k',' ','b','r','o' },
    /// { ' ','b','r','o','w' },
    /// { 'b','r','o','w','n' },
    /// { 'r','o','w','n',' ' },
    /// { 'o','w','n',' ','d' },
    /// { 'w','n',' ','d','o' },
    /// { 'n',' ','d','o','g' }
    /// </code>
    /// </example>
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="size">The size of a window.</param>
    /// <returns>The slides of the window.</returns>
    /// <exception cref="ArgumentNullException">
    /// The <paramref name="source"/> is <see langword="null" />.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The <paramref name="size"/> is out of range.
    /// </exception>
    public static IEnumerable<T[]> Window<T>(this IEnumerable<T> source, int size)
    {
      Check.NotNull(source);

      // This is an iterator method, so this check and the null check above run on the first
      // MoveNext, not at the call.
      if (size < 1)
        throw new ArgumentOutOfRangeException(nameof(size), "must be > 0");

      using (var enumerator = source.GetEnumerator())
      {
        // The queue never holds more than size elements. Each pass tops it up to size, so after
        // the first window only one new element is read per window. Ten elements with size 4 give
        // 7 windows, and a source shorter than size gives none.
        var queue = new Queue<T>(size);
        while (true)
        {
          while (queue.Count < size && enumerator.MoveNext())
            queue.Enqueue(enumerator.Current);
          if (queue.Count < size)
            break;
          // ToArray copies, so each yielded window stays unchanged after the queue slides on.
          yield return queue.ToArray();
          // Do NOT queue.Clear() here. 'yield' allows lazy eval and if that also
          // happens then everything becomes meaningless
          if (queue.Any()) queue.Dequeue();
        }
      }
    }

    //Summary:
    //     Concatenates the members of a sequence, using the specified separator between
    //     each member.
    //
    // Parameters:
    //   source:
    //     The sequence containing the values to concatenate.
    //
    //   separator:
    //     The string to use as a separator. separator is included in the concatenated
    //     sequence only if values has more than one element.
    //
    // Type parameters:
    //   TSource:
    //     The type of the elements of values.
    //
    // Returns:
    //     A string consisting of the elements of values delimited by the separator string.
    //     If values has no members, the method returns System.String.Empty.
    //
    // Exceptions:
    //   T:System.ArgumentNullException:
    //     source is null.
    public static string JoinIntoString<T>(this IEnumerable<T> source, string separator)
    {
      Check.NotNull(source);
      Check.NotNull(separator);

      // string.Join calls ToString on each element and writes null elements as empty text.
      return string.Join(separator, source);
    }

    /// <summary>
    /// Converts the list to read-only list.
    /// </summary>
    /// <typeparam name="T">The type of an item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The read-only variation of list.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IReadOnlyCollection<T> ToReadOnly<T>(this List<T> source)
    {
      // The same instance is returned without copying, so whoever holds the list can still change
      // it and the change shows through.
      return source;
    }

    /// <summary>
    /// Converts the hash-set to read-only hash set.
    /// </summary>
    /// <typeparam name="T">The type of an item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The read-only variation of list.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IReadOnlyCollection<T> ToReadOnly<T>(this HashSet<T> source)
    {
      return source;
    }

    /// <summary>
    /// Returns the sequence as <see cref="IReadOnlyCollection{T}"/>, rematerializing the content if needed.
    /// </summary>
    /// <typeparam name="T">The type of the T.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The read-only collection of items.</returns>
    public static IReadOnlyCollection<T> ToListReadOnly<T>(this IEnumerable<T> source)
    {
      // The source is always copied, even when it is already a list, so later changes to it do not
      // reach the result. A null source makes the List constructor throw ArgumentNullException.
      return new List<T>(source);
    }

    /// <summary>
    /// Returns the sequence as <see cref="IReadOnlyList{T}"/>, rematerializing the content if needed.
    /// </summary>
    /// <typeparam name="T">The type of the T.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The read-only list of items.</returns>
    public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> source)
    {
      return new List<T>(source);
    }

    /// <summary>
    /// Converts the array to <see cref="IReadOnlyCollection{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the T.</typeparam>
    /// <param name="array">The array.</param>
    /// <returns>The read-only collection of items.</returns>
    public static IReadOnlyCollection<T> ToReadOnly<T>(this T[] array)
    {
      return array;
    }

    /// <summary>
    /// Transforms the sequence of tuples downgins to tuple of the read-only lists.
    /// </summary>
    /// <typeparam name="TA">The type of the first element of the tuple.</typeparam>
    /// <typeparam name="TB">The type of the second element of the tuple.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The tuple of lists.</returns>
    public static Tuple<IReadOnlyCollection<TA>, IReadOnlyCollection<TB>> Unzip<TA, TB>(this IEnumerable<Tuple<TA, TB>> source)
    {
      Check.NotNull(source);

      var list1 = new List<TA>();
      var list2 = new List<TB>();

      // Both lists get one entry per tuple, so they always have the same length.
      foreach (var tuple in source)
      {
        list1.Add(tuple.Item1);
        list2.Add(tuple.Item2);
      }

      return Tuple.Create((IReadOnlyCollection<TA>) list1, (IReadOnlyCollection<TB>) list2);
    }

    /// <summary>
    /// Splits the sequence of <see cref="T"/> into the sequence of lists using predicate as a separator splitting.
    /// The separator stays at the end of the list. It does not generate an empty list.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="isDelimiter">The predicate that checks whether the item is delimiter or not.</param>
    /// <returns>The list of lists of splitted items.</returns>
    public static List<List<T>> SplitAfter<T>(this IEnumerable<T> source, Func<T, bool> isDelimiter)
    {
      Check.NotNull(source);
      Check.NotNull(isDelimiter);

      var result = new List<List<T>>();
      var current = new List<T>();

      foreach (var item in source)
      {
        // The item is added before the check, so a delimiter ends its own list. For 1, 0, 2, 3, 0
        // with x == 0 the result is (1, 0) and (2, 3, 0), and for 1, 0, 2 it is (1, 0) and (2).
        // Adjacent delimiters give single-item lists, and an empty source gives an empty result.
        current.Add(item);

        if (isDelimiter(item))
        {
          result.Add(current);
          current = new List<T>();
        }
      }

      // Items after the last delimiter form a final list. This check keeps out an empty list when
      // the source ends on a delimiter.
      if (current.Any())
        result.Add(current);

      return result;
    }

    /// <summary>
    /// Selects a read-only collection of something concurrently and waits for all the tasks to complete.
    /// </summary>
    /// <typeparam name="TIn">The type of an item.</typeparam>
    /// <typeparam name="TOut">The type of an item in read-only collection.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="selectorAsync">The async selector..</param>
    /// <returns>The read-only collection of tasks.</returns>
    public static Task<IReadOnlyCollection<TOut>> SelectConcurrentlyAsync<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, Task<TOut>> selectorAsync)
    {
      Check.NotNull(source);
      Check.NotNull(selectorAsync);

      // Task.Run moves each selector onto the thread pool, so a selector that does synchronous
      // work before its first await does not hold up the caller's thread item by item. All items
      // start together with no limit, at the moment CollectValues materialises the sequence.
      return
        source
          .Select(tin => Task.Run(async () => await selectorAsync(tin)))
          .CollectValues();
    }

    /// <summary>
    /// Turns any item into a single item <see cref="IEnumerable{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the item.</typeparam>
    /// <param name="item">The sole item.</param>
    /// <returns>
    /// The sequence with <see cref="item"/> only or empty sequence if <see cref="item"/> is
    /// <code>null</code>.
    /// </returns>
    public static IEnumerable<T> ToEnumerable<T>(this T item)
    {
      // For a non-nullable value type this comparison is always true, so only a null reference or
      // an empty nullable gives an empty sequence. The check runs on enumeration, not at the call.
      if (item != null)
        yield return item;
    }

    /// <summary>
    /// Takes source sequence and appends it with some values.
    /// </summary>
    /// <typeparam name="T">The type of the element.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="values">The values.</param>
    /// <returns>The list of elements before extra values and the extra values.</returns>
    public static IEnumerable<T> Append<T>(this IEnumerable<T> source, params T[] values)
    {
      Check.NotNull(source);
      Check.NotNull(values);

      // Concat is lazy, so values is read only when the result is enumerated, and changing the
      // array before then changes the output.
      return source.Concat(values);
    }

    /// <summary>
    /// Takes source sequence and prepends it with some values.
    /// </summary>
    /// <typeparam name="T">The type of the element.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="values">The values.</param>
    /// <returns>The extra values followed by the elements of the source.</returns>
    public static IEnumerable<T> Prepend<T>(this IEnumerable<T> source, params T[] values)
    {
      Check.NotNull(source);
      Check.NotNull(values);

      // values come before the source elements. As with Append, the array is read lazily.
      return values.Concat(source);
    }

    /// <summary>
    /// Interspeses the <paramref name="separator"/> between the values of the source.
    /// </summary>
    /// <typeparam name="T">The type of elements.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="separator">The separator.</param>
    /// <returns>With the separator sequence.</returns>
    public static IEnumerable<T> Intersperse<T>(this IEnumerable<T> source, T separator)
    {
      Check.NotNull(source);

      // The separator goes only between items, so a, b, c become a, s, b, s, c. An empty or
      // single-item source passes through unchanged.
      var first = true;
      foreach (var item in source)
      {
        if (first)
          first = false;
        else
          yield return separator;

        yield return item;
      }
    }

    /// <summary>
    /// Cuts each of the <see cref="source"/> to the chunks of the values of the <see cref="chunksize"/> or
    /// smaller.
    /// </summary>
    /// <typeparam name="T">The type of items.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="chunksize">The chunksize.</param>
    /// <returns>The chunks of the items.</returns>
    public static IEnumerable<IReadOnlyCollection<T>> Chunk<T>(this IEnumerable<T> source, uint chunksize)
    {
      Check.NotNull(source);

      // List capacity is an int, so larger values are rejected here rather than cast to a negative
      // capacity below.
      if (chunksize > int.MaxValue)
        throw new ArgumentOutOfRangeException(nameof(chunksize));

      var buffer = new List<T>((int) chunksize);

      foreach (var item in source)
      {
        if (buffer.Count < chunksize)
          buffer.Add(item);
        else if (buffer.Count == chunksize)
        {
          // A full chunk is released only when one more item arrives. A fresh list replaces it
          // instead of clearing it, because the caller keeps the yielded one. Seven items with
          // chunksize 3 come out as 3, 3 and 1.
          yield return buffer;
          buffer = new List<T>((int) chunksize) { item };
        }
      }

      // The last chunk, full or partial, is always emitted here. For example, six items with
      // chunksize 3 leave the second full chunk to this line.
      if (buffer.Any())
        yield return buffer;
    }

    /// <summary>
    /// Select an index of a close structure.
    /// </summary>
    /// <typeparam name="T">The type of the item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The indexed item.</returns>
    public static IEnumerable<Indexed<T>> Indexed<T>(this IEnumerable<T> source)
    {
      Check.NotNull(source);

      // Each element is held back one step in prev and emitted only once the next MoveNext shows
      // whether anything follows, which is how isLast gets set on a forward-only sequence. For a,
      // b, c the output is (a, 0, first), (b, 1), (c, 2, last). A single element is both first and
      // last, and an empty source yields nothing.
      using (var it = source.GetEnumerator())
      {
        var index = 0;
        var isFirst = true;
        Maybe<T> prev = Maybe.None<T>();
        while (it.MoveNext())
        {
          if (prev.TryGet(out var item))
          {
            yield return new Indexed<T>(item, index++, isFirst, isLast: false);
            isFirst = false;
          }

          prev = it.Current;
        }

        // The held-back element is the final one. It is emitted with the index not incremented
        // again, and isFirst is still true if it was also the only element.
        if (prev.TryGet(out var lastItem))
          yield return new Indexed<T>(lastItem, index, isFirst, isLast: true);
      }
    }

    /// <summary>
    /// Merges the items of the sequence with the function with stopping policy.
    /// </summary>
    /// <typeparam name="T">The type of item.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="merge">The merging function with the stopping condition.</param>
    /// <returns>The merged sequence of items.</returns>
    public static IEnumerable<T> MergeItems<T>(this IEnumerable<T> source, Func<T, T, Maybe<T>> merge)
    {
      Check.NotNull(source);
      Check.NotNull(merge);

      using (var e = source.GetEnumerator())
      {
        // left is the running merge of the current run, and each defined merge result becomes the
        // new left, so merge folds a run from left to right. When merge gives None, the run is
        // emitted and the current item starts the next one. If merge adds two even numbers and
        // returns None otherwise, 2, 4, 3, 6 becomes 6, 3, 6. An empty source yields nothing.
        var left = Maybe.None<T>();
        while (e.MoveNext())
        {
          if (left.HasValue)
          {
            var result = merge(left.Value, e.Current);
            if (!result.HasValue)
            {
              yield return left.Value;
              left = Maybe.Some(e.Current);
            }
            else
              left = result;
          }
          else
            left = Maybe.Some(e.Current);
        }

        if (left.HasValue)
          yield return left.Value;
      }
    }

    /// <summary>
    /// Turns the sequence into non-empty container only if the sequence is not empty.
    /// </summary>
    /// <typeparam name="T">The type of the item.</typeparam>
    /// <param name="source">The source.</param>
    /// <returns>The non-empty container maybe.</returns>
    public static Maybe<NonEmpty<T>> ToNonEmpty<T>(this IEnumerable<T> source)
    {
      Check.NotNull(source);

      // The whole source is copied into a list first, so it is enumerated once and completely.
      return NonEmpty.Create(source.ToList());
    }

    /// <summary>
    /// Performs the action for the items of the source sequence.
    /// </summary>
    /// <typeparam name="T">The type of the source element.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="action">The action to perform.</param>
    public static void ForAll<T>(this IEnumerable<T> source, Action<T> action)
    {
      Check.NotNull(source);
      Check.NotNull(action);

      // The action runs at once and in order, unlike a Select, which runs nothing until it is
      // enumerated.
      foreach (var item in source)
        action(item);
    }

    /// <summary>
    /// Performs safe indexing over the read-only list of items.
    /// </summary>
    /// <typeparam name="T">The type of items.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="index">The index.</param>
    /// <returns>The item at the index.</returns>
    public static Maybe<T> AtChecked<T>(this IReadOnlyList<T> source, int index)
    {
      // Any index below zero or at or past Count gives None, so for Count 3, index 2 is the last
      // defined one. source is not checked for null.
      return
        index < 0 || source.Count <= index
          ? Maybe.None()
          : source[index];
    }
  }
}
