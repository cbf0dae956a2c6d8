/*
 * Exception with no message or data; its one constructor takes no arguments.
 */
using System;

namespace Fentetor.DatabaseLayer.SQLite.DBSchema
{
	public class UnknownSchemaUpdateException : Exception
	{
		public UnknownSchemaUpdateException()
		{
		}
	}
}
