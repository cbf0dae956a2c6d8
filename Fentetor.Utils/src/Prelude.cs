/*
 * Short factories that build collections and Lazy values from inline arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fentetor.Utils
{
  public static class Prelude
  {
    public static readonly Action Noop = () => { };

    public static List<T> List<T>(params T[] items)
    {
      return new List<T>(items);
    }

    public static T[] Array<T>(params T[] items)
    {
      // Returns the params array itself, so an array passed directly is shared.
      return items;
    }

    public static Dictionary<TKey, TValue> Dict<TKey, TValue>(params (TKey,TValue)[] items)
    {
      // ToDictionary throws on a repeated key, so first items must be distinct.
      return items.ToDictionary(t => t.Item1, t => t.Item2);
    }

    public static Lazy<T> Lazy<T>(Func<T> valueFactory)
    {
      return new Lazy<T>(valueFactory);
    }
  }
}
