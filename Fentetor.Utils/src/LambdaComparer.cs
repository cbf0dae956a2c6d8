/*
 * Adapts a comparison delegate to IComparer<T>; the non-generic Create lets the type argument be
 * inferred from the lambda.
 */
using System;
using System.Collections.Generic;

namespace Fentetor.Utils
{
  public sealed class LambdaComparer<T> : IComparer<T>
  {
    private readonly Func<T, T, int> _comparer;

    public LambdaComparer(Func<T, T, int> comparer)
    {
      Check.NotNull(comparer, nameof(comparer));
      _comparer = comparer;
    }

    public int Compare(T x, T y)
    {
      return _comparer(x, y);
    }
  }

  public static class LambdaComparer
  {
    public static IComparer<T> Create<T>(Func<T, T, int> comparer)
    {
      return new LambdaComparer<T>(comparer);
    }
  }
}
