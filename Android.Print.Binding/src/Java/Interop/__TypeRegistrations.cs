/*
 * Registers an empty set of package mappings and callbacks with TypeManager. Lookup maps a Java
 * type name to a managed Type and returns null when no mapping exists.
 */
using System;
using Android.Runtime;

namespace Java.Interop
{
	class __TypeRegistrations {
		public static void RegisterPackages()
		{
			TypeManager.RegisterPackages (

				new string[] { // METADATA
				},

				new global::System.Converter<string, System.Type> [] { // CALLBACKS
				}
			);
		}

		static System.Type Lookup (string[] mappings, string javaType)
		{
			string managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			if (managedType == null) return null;
			return System.Type.GetType (managedType);
		}
	}
}
