using System;
using System.Collections.Generic;
using System.Linq;

using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Parser
{
    /*
     * Usage:
     *  TypeNamePrinter.PrintTypeName(someType, ...) produces the serialized version of someType
     *  TypeNameParser.ParseTypeName(serialized, ...) produces the original type
     *
     * Implementation overview:
     *  For Generics, we encode the namespace+name and the generic arguments in square brackets [], recursively.
     *
     * Examples:
     *  System.Object                                             -> "System.Object" 
     *  System.String                                             -> "System.String" 
     *  System.Nullable<System.DateTime>                          -> "System.Nullable`1[[System.DateTime]]" 
     *  System.Collections.Generic.List<System.Byte>              -> "System.Collections.Generic.List`1[[System.Byte]]"     
     *  System.Collections.Generic.Dictionary<System.String, int> -> "System.Collections.Generic.Dictionary`2[[System.String],[System.Int32]]"     
     */

    /// <summary>
    /// Converts a Type name **so that it fits on one line**
    /// 
    /// The assembly qualifier is never saved.
    /// </summary>
    public static class TypeNamePrinter
    {
        /// <summary>
        /// Tries to find the corresponding name for the given type by looking up in the given whitelists.
        /// </summary>
        public static Maybe<string> PrintTypeName(Type type, IReadOnlyDictionary<Type, string> whitelistedGenericTypes, IReadOnlyDictionary<Type, string> whitelistedConcreteTypes)
        {
            Check.NotNull(type, "type");
            Check.NotNull(whitelistedGenericTypes, "whitelistedGenericTypes");
            Check.NotNull(whitelistedConcreteTypes, "whitelistedConcreteTypes");

            return type.IsConstructedGenericType
                ? PrintGenericType(type, whitelistedGenericTypes, whitelistedConcreteTypes)
                : PrintConcreteType(type, whitelistedConcreteTypes);
        }

        private static Maybe<string> PrintGenericType(Type type, IReadOnlyDictionary<Type, string> whitelistedGenericTypes, IReadOnlyDictionary<Type, string> whitelistedConcreteTypes)
        {
            var sb = new System.Text.StringBuilder();
            // type.Name keeps the backtick arity suffix, for example "List`1". The generic
            // whitelist is not consulted here; only the arguments are checked.
            sb.Append(type.Namespace).Append('.').Append(type.Name);

            sb.Append('[');
            Maybe<string> args;
            string argsDefined;
            // Each argument is printed recursively and wrapped in brackets. If any argument is not
            // approved, the whole name becomes None.
            args = from args2 in type.GetGenericArguments().Select(genericArgument =>
                       from arg in PrintTypeName(genericArgument, whitelistedGenericTypes, whitelistedConcreteTypes)
                       select "[" + arg + "]").Sequence()
                   select args2.JoinIntoString(",");
            if (!args.TryGet(out argsDefined))
            {
                return Maybe.None();
            }

            sb.Append(argsDefined);
            sb.Append(']');

            return sb.ToString();
        }

        private static Maybe<string> PrintConcreteType(Type type, IReadOnlyDictionary<Type, string> whitelistedConcreteTypes)
        {
            // Any type in the System namespace is printed by its full name without a whitelist
            // lookup. Other types are printed only if they are in the concrete whitelist.
            return type.Namespace == "System"
                ? type.FullName // FullName = "System.Double" includes the namespace.
                : whitelistedConcreteTypes.GetMaybe(type);
        }
    }
}
