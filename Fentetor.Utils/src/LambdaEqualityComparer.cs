/*
 * Adapts an equality delegate and an optional hash delegate to IEqualityComparer<T>, with the
 * non-generic Create overloads inferring the type argument.
 */
using System;
using System.Collections.Generic;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils
{
  public sealed class LambdaEqualityComparer<T> : IEqualityComparer<T>
  {
    private readonly Func<T, T, bool> _comparer;
    private readonly Maybe<Func<T, int>> _hasher;

    public LambdaEqualityComparer(Func<T, T, bool> comparer) : this(comparer, Maybe.None<Func<T, int>>()) { }

    public LambdaEqualityComparer(Func<T, T, bool> comparer, Func<T, int> hasher) : this(comparer, hasher.ToMaybe()) { }

    public LambdaEqualityComparer(Func<T, T, bool> comparer, Maybe<Func<T, int>> hasher)
    {
      Check.NotNull(comparer, nameof(comparer));
      _comparer = comparer;
      _hasher = hasher;
    }

    public bool Equals(T left, T right)
    {
      return _comparer(left, right);
    }

    public int GetHashCode(T t)
    {
      // With no hasher, the hash falls back to the item's own GetHashCode.
      var maybe = _hasher.Select(h => h(t));
      // Hash-based collections need equal items to hash alike, so a hasher should be supplied
      // whenever the delegate equates items whose own hashes differ.
      return maybe.GetOrDefaultLazy(t.GetHashCode);
    }
  }

  public static class LambdaEqualityComparer
  {
    public static IEqualityComparer<T> Create<T>(Func<T, T, bool> comparer)
    {
      return new LambdaEqualityComparer<T>(comparer);
    }

    public static IEqualityComparer<T> Create<T>(Func<T, T, bool> comparer, Func<T, int> hasher)
    {
      return new LambdaEqualityComparer<T>(comparer, hasher);
    }
  }
}
