/*
 * Turns a serialized type name back into a Type, resolving names only through two caller-supplied
 * dictionaries. Names containing a backtick are treated as generic. The text before the first
 * bracket is looked up among generic definitions, each bracketed argument is parsed recursively
 * through ParseTypeName, and the definition is closed over the results. Other names have any
 * top-level comma part removed and are looked up among concrete types. Any name or argument that
 * is not found makes the whole result None.
 */
using System;
using System.Collections.Generic;

using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Parser
{
    public static class TypeNameParser
    {
        /// <summary>
        /// Tries to find the corresponding constructed generic type or concrete type by looking up in the given whitelists.
        /// </summary>
        public static Maybe<Type> ParseTypeName(string typeName, IReadOnlyDictionary<string, Type> whitelistedGenericTypes, IReadOnlyDictionary<string, Type> whitelistedConcreteTypes)
        {
            Check.NotNull(typeName, "typeName");
            Check.NotNull(whitelistedGenericTypes, "whitelistedGenericTypes");
            Check.NotNull(whitelistedConcreteTypes, "whitelistedConcreteTypes");

            // The dictionaries are passed in a different order here because
            // GetGenericTypeFromTypeName takes the concrete ones first.
            return typeName.IndexOf('`') >= 0
                ? GetGenericTypeFromTypeName(typeName, whitelistedConcreteTypes, whitelistedGenericTypes)
                : ParseSimpleTypeName(SplitFullyQualifiedTypeName(typeName), whitelistedConcreteTypes);
        }

        private static Maybe<Type> ParseSimpleTypeName(string typeName, IReadOnlyDictionary<string, Type> whitelistedConcreteTypes)
        {
            return whitelistedConcreteTypes.GetMaybe(typeName);
        }

        private static Maybe<Type> GetGenericTypeFromTypeName(string typeName, IReadOnlyDictionary<string, Type> whitelistedConcreteTypes, IReadOnlyDictionary<string, Type> whitelistedGenericTypes)
        {
            var genericParameterStartIndex = typeName.IndexOf('[');
            if (genericParameterStartIndex < 0)
            {
                return Maybe.None();
            }

            // For "System.Nullable`1[[System.DateTime]]" this key is "System.Nullable`1".
            var genericTypeName = typeName.Substring(0, genericParameterStartIndex);
            Type genericTypeDefn;
            if (
                !whitelistedGenericTypes
                    .GetMaybe(genericTypeName)
                    .TryGet(out genericTypeDefn)
                )
            {
                return Maybe.None();
            }

            var genericArgs = new List<Type>();
            int depth = 0;
            int startIndexOfPartToParse = 0;
            // The scan stops before the last character, which closes the argument list. Only
            // brackets at depth zero delimit one argument, so nested generic arguments stay whole
            // for the recursive call.
            for (int i = genericParameterStartIndex + 1, bound = typeName.Length - 1; i < bound; i++)
            {
                switch (typeName[i])
                {
                    case '[':
                        if (depth == 0)
                        {
                            startIndexOfPartToParse = i + 1;
                        }
                        depth++;
                        break;
                    case ']':
                        depth--;
                        if (depth == 0)
                        {
                            // Each argument may carry an assembly part after a comma outside
                            // brackets, and that part is cut off before the recursive lookup.
                            Maybe<Type> maybeType = ParseTypeName(SplitFullyQualifiedTypeName(typeName.Substring(startIndexOfPartToParse, i - startIndexOfPartToParse)), whitelistedGenericTypes, whitelistedConcreteTypes);
                            Type type;
                            if (!maybeType.TryGet(out type))
                            {
                                return Maybe.None();
                            }
                            genericArgs.Add(type);
                        }

                        break;
                }
            }

            // MakeGenericType throws if the number of collected arguments does not match the
            // definition's arity.
            return genericTypeDefn.MakeGenericType(genericArgs.ToArray());
        }

        private static string SplitFullyQualifiedTypeName(string fullyQualifiedTypeName)
        {
            var assemblyDelimiterIndex = GetAssemblyDelimiterIndex(fullyQualifiedTypeName);
            return
                assemblyDelimiterIndex
                    .Match(
                        idx => fullyQualifiedTypeName.Trim(0, assemblyDelimiterIndex.Value),
                        () => fullyQualifiedTypeName
                    );
        }

        /// <summary>
        /// Returns the index of the first comma outside any brackets, such as the one before the
        /// assembly name in an assembly-qualified name, or None if there is none. Commas that
        /// separate generic arguments are skipped because they lie inside brackets.
        /// </summary>
        private static Maybe<int> GetAssemblyDelimiterIndex(string fullyQualifiedTypeName)
        {
            int depth = 0;
            for (int i = 0; i < fullyQualifiedTypeName.Length; i++)
            {
                switch (fullyQualifiedTypeName[i])
                {
                    case '[':
                        depth++;
                        break;
                    case ']':
                        depth--;
                        break;
                    case ',':
                        if (depth == 0)
                        {
                            return i;
                        }
                        break;
                }
            }
            return Maybe.None();
        }
    }
}
