namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    /// <summary>
    ///     A logical node to other instances of class <c>Auftrag</c>.
    /// </summary>
    /// <remarks>
    ///     This class exists as workaround in order to store another type
    ///     than <c>Auftrag</c> despite of SQLiteNetExtensions' shortcoming
    ///     with generic types.
    /// </remarks>
    internal class Auftragsordner : Auftrag
    {
    }
}
