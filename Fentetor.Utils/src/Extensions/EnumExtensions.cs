using System;
using System.Reflection;
using JetBrains.Annotations;

namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// Contains extensions for enum types.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts the given <c>int</c> into a value of the enum <typeparamref name="T"/>, if the enum is based
        /// on <c>int</c> and defines the value.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="val">The value to convert.</param>
        [Pure]
        public static T? TryConvertEnum<T>(this int val) where T : struct {
            // All three conditions are required: the unboxing cast is only valid for an int-based
            // enum, and IsDefined rejects undeclared values such as unlisted flag combinations.
            if (typeof(T).GetTypeInfo().IsEnum
                && Enum.GetUnderlyingType(typeof(T)) == typeof(int)
                && Enum.IsDefined(typeof(T), val))
                return (T)(object)val;

            // A non-enum T, another underlying type or an undefined value all yield null rather
            // than throwing.
            return default(T?);
        }

        /// <summary>
        /// Parses the given text case-insensitively into a value of the enum <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="val">The text to parse.</param>
        [Pure]
        public static T? TryParseEnum<T>(this string val) where T : struct {
            // Enum.TryParse also accepts numeric text, including values the enum does not declare,
            // so the result may be an undeclared value.
            return typeof(T).GetTypeInfo().IsEnum && Enum.TryParse<T>(val, true, out var result)
                ? result
                : default(T?);
        }
    }
}
