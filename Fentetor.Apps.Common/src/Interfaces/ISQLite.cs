/*
 * Exposes the database file path and opens the database as an IDatabaseService with the given
 * Logger.
 */
using Fentetor.Apps.Common.Logging;
using Fentetor.DatabaseLayer;
using Fentetor.DatabaseLayer.Common.Interfaces;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface ISQLite
    {
        string Dateipfad { get; }
        IDatabaseService OpenDatabase(Logger logger);
    }
}
