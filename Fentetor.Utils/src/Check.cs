/*
 * Argument guards that return the checked value unchanged on success, so calls can wrap an
 * expression inline, and throw an ArgumentException subtype on failure.
 */
using System;
using System.Runtime.CompilerServices;

namespace Fentetor.Utils
{
  public static class Check
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T NotNull<T>(this T arg, string name = null, [CallerMemberName] string memberName = null, [CallerFilePath] string filePath = null, [CallerLineNumber] int lineNumber = 0)
    {
      if (arg == null)
      {
        // The compiler fills in the caller's member, file and line, so the message locates the
        // failing call.
        throw new ArgumentNullException(name, $"At {memberName}, {filePath}:{lineNumber}");
      }

      return arg;
    }

    public static TimeSpan GreaterZero(TimeSpan arg, string name)
    {
      if (arg < TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException(name, $"{name} must be > 0");
      }

      return arg;
    }

    public static T IsEnumDefined<T>(T arg, string name) where T : struct
    {
      // Enum.IsDefined matches only declared members, so a combination of flags that is not itself
      // declared is rejected.
      if (!Enum.IsDefined(typeof(T), arg))
      {
        throw new ArgumentException($"{arg} is not a defined value for enum {typeof(T)}", name);
      }

      return arg;
    }

    public static T InRange<T>(T arg, T minInclusive, T maxInclusive, string name) where T : IComparable<T>
    {
      // Both bounds are inclusive: InRange(5, 1, 5) returns 5, while 0 or 6 throws.
      if (arg.CompareTo(minInclusive) < 0 || arg.CompareTo(maxInclusive) > 0)
      {
        throw new ArgumentOutOfRangeException(name, arg, $"Must be between {minInclusive} and {maxInclusive}.");
      }

      return arg;
    }
  }
}
