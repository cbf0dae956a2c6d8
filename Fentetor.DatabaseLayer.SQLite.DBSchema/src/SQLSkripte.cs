/*
 * Loads SQL scripts embedded as manifest resources: one method lists the .sql resource names, the
 * other returns a script's text by schema GUID.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;

namespace Fentetor.DatabaseLayer.SQLite.DBSchema
{
	public class SQLSkripte
	{
		public static string[] getSQLFiles()
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceNames()
			    .Where(n => n.EndsWith(".sql"))  // Dateien enden mit ".sql"
                .ToArray();
		}

		public static string getSQLFile(Guid schemaGuid)
		{
			// Matches the GUID's lowercase hyphenated form anywhere in a name; only the first
			// match is read, and no match throws at fileName[0].
			string[] fileName = 
				typeof(SQLSkripte).GetTypeInfo().Assembly.GetManifestResourceNames()
			    .Where(n => n.Contains(schemaGuid.ToString()))
 				.ToArray();
			var assembly = typeof(SQLSkripte).GetTypeInfo().Assembly;
			string data = "";
			using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream(fileName[0])))
			    data = sr.ReadToEnd();
			return data;
		}
	}
}
