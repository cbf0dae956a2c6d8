/*
 * Implements SQLite storage behind many repository interfaces as one partial class that shares a
 * single connection and logger. On construction it looks for the Metadaten table; if the table is
 * missing, it creates every table and records every known schema change as already applied.
 * SchemaUpdate later applies outstanding changes by following their dependency chains, then
 * records them. Generic helpers save objects keyed by an integer or a GUID string, optionally
 * together with related children, and delete them by id. Each helper can run in its own
 * transaction or join one the caller has already opened. The configuration methods at the end are
 * thin wrappers over these helpers.
 */
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using NodaTime;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using DBTables = Fentetor.DatabaseLayer.SQLite.Tables;

namespace Fentetor.DatabaseLayer.SQLite
{
    public partial class Database : IDatabaseService, IArbeitsplanRepository, IAuftragRepository,IFehlzeitRepository, ISaldolisteRepository,
        IAuftragsdatenRepository, IDatenabgleichRepository, IFormularRepository, IFormularzwischenstandRepository, IKonfigurationRepository,
        ILeistungRepository, IMediumRepository, IMitarbeiterRepository, IRessourcendateiRepository, IUrlaubsantragRepository, IZeitbuchungRepository,
        ITextbausteinRepository, IUebernachtungsRepository, IMaterialstammRepository, ITerminlisteRepository, IDisposable
    {
        private const string DbDateFormat = "dd.MM.yyyy";
        private const string DbTimeFormatMinutes = "HH:mm";

        private readonly SQLiteConnection _dbConn;
        private readonly Logger _logger;

        /// <summary>
        /// Separator for splitting a schema change's SQL script into single statements in
        /// AendereDatenbank.
        /// </summary>
        private readonly char[] _delimiters = {';'};

        /// <summary>
        /// The connection is taken as given and disposed in Dispose, so this instance owns it from
        /// here on. Initialization happens inside the constructor, so a new instance always points
        /// at a database whose tables exist.
        /// </summary>
        public Database(SQLiteConnection dbConnection, Logger logger)
        {
            _dbConn = dbConnection;
            _logger = logger;

            // prüfe ob Datenbank existiert (Tabelle Metadaten vorhanden) ==> falls nicht Datenbank initialisieren
            var keyValueTableName = typeof(DBTables.Metadaten).Name;
            // GetTableInfo returns the table's column list, which is empty when the table is
            // absent, so Any() serves as an existence test.
            var tableMetadatenExists = _dbConn.GetTableInfo(keyValueTableName)
                .Any();

            if (!tableMetadatenExists)
            {
                _logger.Info(GetType(), $"Tabelle [{keyValueTableName}] existiert nicht ==> Datenbank wird initialisiert");
                InitializeDb();
            }
            else
            {
                _logger.Info(GetType(), $"Tabelle [{keyValueTableName}] existiert ==> Datenbank vorhanden");
            }
        }

        /// <summary>
        /// The null-conditional call makes Dispose a no-op when the instance was built without a
        /// connection.
        /// </summary>
        public void Dispose()
        {
            _dbConn?.Dispose();
        }

        /// <summary>
        /// Trace switches the connection's statement logging on. Tracer receives each statement's
        /// text and passes it to the logger at trace level. TimeExecution adds execution timing to
        /// that output.
        /// </summary>
        public void EnableTracing()
        {
            if (null != _dbConn)
            {
                _logger.Trace(GetType(), $"SqlTrace an");
                _dbConn.TimeExecution = true;
                _dbConn.Tracer = q => _logger.Trace(GetType(), $"SqlTrace: {q}");
                _dbConn.Trace = true;
            }
        }

        /// <summary>
        /// Reverses EnableTracing by clearing the callback and both flags, so no further statements
        /// reach the logger.
        /// </summary>
        public void DisableTracing()
        {
            if (null != _dbConn)
            {
                _logger.Trace(GetType(), $"SqlTrace aus");
                _dbConn.TimeExecution = false;
                _dbConn.Tracer = null;
                _dbConn.Trace = false;
            }
        }

        public void CloseConnection()
        {
            _dbConn?.Close();
        }

        /// <summary>
        /// Runs as two transactions. The first replaces all tables with their current mapped
        /// layout. The second inserts one AngewendeteDatenbankaenderung row per known schema
        /// change. Because of those rows, a later SchemaUpdate marks everything as applied and
        /// finds nothing left to run on a freshly built database. Any existing data in these tables
        /// is lost.
        /// </summary>
        public void InitializeDb()
        {
            _dbConn.BeginTransaction();
            /* Neue Tabellen beim sqlite-Teil anlegen */
            DropAndCreate<DBTables.Metadaten>();
            DropAndCreate<DBTables.Datenabgleich>();
            DropAndCreate<DBTables.Saldoliste>();
            DropAndCreate<DBTables.Fehlzeit>();
            DropAndCreate<DBTables.Auftragsordner>();
            DropAndCreate<DBTables.Auftrag>();
            DropAndCreate<DBTables.Leistung>();
            DropAndCreate<DBTables.Arbeitsplan>();
            DropAndCreate<DBTables.Mitarbeiter>();
            DropAndCreate<DBTables.GruppenfuehrerMitarbeiter>();
            DropAndCreate<DBTables.Ressourcendatei>();
            DropAndCreate<DBTables.Textbaustein>();
            DropAndCreate<DBTables.Uebernachtungsart>();
            DropAndCreate<DBTables.Material>();
            DropAndCreate<DBTables.Materialgruppe>();
            DropAndCreate<DBTables.Einheit>();
            DropAndCreate<DBTables.MaterialMaterialgruppe>();
            DropAndCreate<DBTables.Konfiguration>();
            DropAndCreate<DBTables.Zeitbuchungsgruppe>();
            DropAndCreate<DBTables.Team>();
            DropAndCreate<DBTables.TeamMitarbeiter>();
            DropAndCreate<DBTables.Teambuchung>();
            DropAndCreate<DBTables.Zeitbuchung>();
            DropAndCreate<DBTables.Handauftrag>();
            DropAndCreate<DBTables.Medium>();
            DropAndCreate<DBTables.Urlaubsantrag>();
            DropAndCreate<DBTables.Kalender>();
            DropAndCreate<DBTables.LetzteMitarbeiterauswahl>();
            DropAndCreate<DBTables.Formular>();
            DropAndCreate<DBTables.FormularZeitbuchung>();
            DropAndCreate<DBTables.Formularzwischenstand>();
            DropAndCreate<DBTables.Materialbuchung>();
            DropAndCreate<DBTables.Uebernachtungsbuchung>();
            DropAndCreate<DBTables.Termin>();
            DropAndCreate<DBTables.Terminart>();
            DropAndCreate<DBTables.TerminTombstone>();
            DropAndCreate<DBTables.MitarbeiterTermin>();
            DropAndCreate<DBTables.AngewendeteDatenbankaenderung>();
            _dbConn.Commit();
            _logger.Info(GetType(), "Tabellen angelegt");

            _dbConn.BeginTransaction();
            // Passes false because the transaction opened just above is already active, so the
            // inserts commit together with it.
            SchemaUpdatesAngewendetSetzen(false);
            _dbConn.Commit();

            _logger.Info(GetType(), "Schemaupdates auf angewendet gesetzt");
        }

        /// <summary>
        /// Dropping first means a table left over with an older column layout is replaced by one
        /// built from the current mapping of T, rather than kept as it was.
        /// </summary>
        private void DropAndCreate<T>()
        {
            _dbConn.DropTable<T>();
            _dbConn.CreateTable<T>();
        }

        /// <summary>
        /// Returns true only if every listed table already existed. CreateTable reports Created
        /// only when it had to build the table, so each missing table is logged, created on the
        /// spot and turns the result false. A call that returns false has therefore already
        /// repaired the gaps it found. Column differences between the mapping and an existing table
        /// do not count as a failure.
        /// </summary>
        public bool PruefeKonsistenz()
        {
            // eigentlich nur die Tabellenexistenz geprüft ohne Berücksichtigung vorhandener Spalten ...
            var allesOk = true;

            Type[] allTables =
            {
                typeof(DBTables.Metadaten),
                typeof(DBTables.Datenabgleich),
                typeof(DBTables.Saldoliste),
                typeof(DBTables.Fehlzeit),
                typeof(DBTables.Auftragsordner),
                typeof(DBTables.Auftrag),
                typeof(DBTables.Leistung),
                typeof(DBTables.Arbeitsplan),
                typeof(DBTables.Mitarbeiter),
                typeof(DBTables.GruppenfuehrerMitarbeiter),
                typeof(DBTables.Ressourcendatei),
                typeof(DBTables.Textbaustein),
                typeof(DBTables.Uebernachtungsart),
                typeof(DBTables.Material),
                typeof(DBTables.Materialgruppe),
                typeof(DBTables.Einheit),
                typeof(DBTables.MaterialMaterialgruppe),
                typeof(DBTables.Konfiguration),
                typeof(DBTables.Zeitbuchungsgruppe),
                typeof(DBTables.Team),
                typeof(DBTables.TeamMitarbeiter),
                typeof(DBTables.Teambuchung),
                typeof(DBTables.Zeitbuchung),
                typeof(DBTables.Handauftrag),
                typeof(DBTables.Medium),
                typeof(DBTables.Urlaubsantrag),
                typeof(DBTables.Kalender),
                typeof(DBTables.LetzteMitarbeiterauswahl),
                typeof(DBTables.Formular),
                typeof(DBTables.FormularZeitbuchung),
                typeof(DBTables.Formularzwischenstand),
                typeof(DBTables.Materialbuchung),
                typeof(DBTables.Uebernachtungsbuchung),
                typeof(DBTables.AngewendeteDatenbankaenderung)
            };
            _dbConn.BeginTransaction();
            foreach (var table in allTables)
            {
                // For a table that already exists, CreateTable brings its columns in line with the
                // mapping and reports a value other than Created.
                if (_dbConn.CreateTable(table) == CreateTableResult.Created)
                {
                    _logger.Error(GetType(), $"Tabelle {table} fehlte!!!");
                    allesOk = false;
                }
            }
            _dbConn.Commit();

            return allesOk;
        }

        /// <summary>
        /// Everything runs in one transaction. An unknown recorded change, a missing dependency key
        /// or a failing SQL statement rolls back all changes applied so far in this call and
        /// rethrows. If no change has ever been recorded, the database is left untouched. The
        /// data-sync record at the end is written only when at least one change was actually
        /// applied in this call.
        /// </summary>
        public void SchemaUpdate()
        {
            // Dictionary keyed by each change's Guid as a string. Every entry starts unapplied
            // here until it is matched against the stored rows.
            var datenbankaenderungen = new Schemaupdate().Datenbankaenderungen;

            _dbConn.BeginTransaction();
            try
            {

            IList<DBTables.AngewendeteDatenbankaenderung> angewendeteAenderungen =
                GetObjects<DBTables.AngewendeteDatenbankaenderung>(n => true).ToList();
            // With no applied rows at all there is no known starting point for the dependency
            // chains, so the method commits and ends without doing anything.
            if (!angewendeteAenderungen.Any())
            {
                _dbConn.Commit();
                return;
            }
            else
            {
                // pro Schemaupdate angewendete setzen
                foreach (var angewendeteAenderung in angewendeteAenderungen)
                {
                    // Throws UnknownSchemaUpdateException when a stored Guid is not among the
                    // known changes. The catch block then rolls back.
                    SetzeAngewendeteAenderung(datenbankaenderungen, angewendeteAenderung.Guid);
                }

                // im Folgenden werden alle in einem Schritt einzuspielenden Updates eingehängt ==> anschließend wird der Block blockweise abgearbeitet 
                //  <Block 1><Block 2> ... <Block n>

                IList<Guid> updatesToApply = datenbankaenderungen.Where(n => n.Value.Angewendet == false)
                    .Select(n => n.Value.Id) // hier die Guids der angewendeten herausfiltern
                    .ToList();
                if (!updatesToApply.Any())
                {
                    _dbConn.Commit();
                    return; // nichts mehr anzuwenden ==> fertig 
                }

                // Each pass handles the chain behind one unapplied change. A pass can leave other
                // unapplied changes outside that chain, so the loop repeats until none remain.
                do
                {
                    var applied = new List<DBTables.AngewendeteDatenbankaenderung>();
                    var dependencyStack= new Stack<Guid>();
                    
                    // nicht angewendete auflisten
                    Datenbankaenderung current = datenbankaenderungen[updatesToApply.First().ToString()];
                    // Walks backwards through the first listed dependency until it reaches an
                    // applied change. The walk requires every unapplied change to list at least
                    // one dependency, and the chain must end in an applied change. An empty list
                    // or a Guid missing from the dictionary throws. Example: C depends on B, B
                    // depends on A, and A is applied. C and B are pushed, and the walk stops at A.
                    while (!current.Angewendet)
                    {
                        // noch nicht angewendet so auf den Stack pushen
                        // hinzufügen auf den Stack ==> LIFO-Reihenfolge ist in unserem Fall wichtig
                        dependencyStack.Push(current.Id);
                        current = datenbankaenderungen[current.AbhaengigVon[0].ToString()];  // hier nur erste abhängige Guid
                    }

                    // Stack abarbeiten
                    while (dependencyStack.Count > 0)
                    {
                        var schemaGuid = dependencyStack.Pop();
                        var schemaGuidString = schemaGuid.ToString();

                        AendereDatenbank(datenbankaenderungen, schemaGuidString);
                        applied.Add(new DBTables.AngewendeteDatenbankaenderung() {Guid = schemaGuidString});

                        SetzeAngewendeteAenderung(datenbankaenderungen, schemaGuidString);
                    }

                    // im applied stehen sql-Updates bis zum ersten anzuwendenden Update (also im idealfall alle angezogenen)
                    _dbConn.InsertAll(applied, false);

                    // nicht angewendete auflisten ==> diese standen im vorhandenen Update nicht drin und müssen noch "nachgezogen" werden
                    updatesToApply = datenbankaenderungen.Where(n => n.Value.Angewendet == false)
                        .Select(n => n.Value.Id) // hier die Guids der angewendeten herausfiltern
                        .ToList();
                }
                while (updatesToApply.Any());
            }

            //nachdem wir für jeden reset ueber die Updates gelaufen sind, brauchen wir für alle mitarbeiter einen Datenabgleich ab dem 01.01.1970 00:00:00
            var datenabgleich = CreateOrGetDatenabgleich(Abgleichtyp.ReportAnDispo, Instant.FromUnixTimeTicks(0));

            // CreateOrGetDatenabgleich is called with the Unix epoch as its time. Per the comment
            // above, this requests a data sync covering everything from 1970 on for all employees.
            StoreDatenabgleich(datenabgleich);

            _dbConn.Commit();
            }
            catch
            {
                // Undoes every applied statement and every recorded row from this call before
                // passing the exception on.
                _dbConn.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Builds one row per known schema change, so afterwards every change counts as applied.
        /// The flag decides whether InsertAll opens its own transaction; InitializeDb passes false
        /// because it has one open already.
        /// </summary>
        private void SchemaUpdatesAngewendetSetzen(bool runInTransaction)
        {
            var datenbankaenderungen = new Schemaupdate().Datenbankaenderungen;

            var updates = new List<DBTables.AngewendeteDatenbankaenderung>();
            foreach (var dbUpdate in datenbankaenderungen)
            {
                updates.Add(new DBTables.AngewendeteDatenbankaenderung()
                           {
                               Guid = dbUpdate.Value.Id.ToString()
                           });
            }

            _dbConn.InsertAll(updates, runInTransaction);
        }

        /// <summary>
        /// Sets the Angewendet flag on the entry for schemaGuid, then removes and re-adds it under
        /// the same key. This leaves the dictionary holding the instance whose flag was just set.
        /// An unknown Guid throws UnknownSchemaUpdateException.
        /// </summary>
        private static void SetzeAngewendeteAenderung(IDictionary<string, Datenbankaenderung> dbAenderungen, string schemaGuid)
        {
            if (!dbAenderungen.TryGetValue(schemaGuid, out var aenderung))
            {
                throw new UnknownSchemaUpdateException();
            }

            aenderung.Angewendet = true;
            dbAenderungen.Remove(schemaGuid);
            dbAenderungen.Add(schemaGuid, aenderung);
        }

        /// <summary>
        /// Splits the change's SQL script at every semicolon and executes each fragment as its own
        /// non-query statement on the current connection. Example: "ALTER TABLE A ADD x;\nUPDATE A
        /// SET x = 1;" gives three fragments; the last one is empty and is skipped. A script that
        /// is null makes this a no-op apart from the log line.
        /// </summary>
        private void AendereDatenbank(Dictionary<string, Datenbankaenderung> dbAenderungen, string schemaGuid)
        {
            _logger.Info(GetType(), $"Wende Datenbankänderung '{dbAenderungen[schemaGuid]?.Bezeichnung}' an");
            // The indexer throws for an unknown key. The null-conditional operators only cover a
            // stored entry that is null or has no script.
            var sqlCommands = dbAenderungen[schemaGuid]?.SqlSkript?.Split(_delimiters);
            if (null != sqlCommands)
            {
                foreach (var command in sqlCommands)
                {
                    if (string.IsNullOrWhiteSpace(command) == true)
                    {
                        continue;
                    }

                    // Line breaks are replaced with spaces so each logged statement stays on one
                    // log line.
                    _logger.Info(GetType(), $"SQL-Command: {command.Replace("\n", " ").Replace("\r", " ")}");
                    var statement = _dbConn.CreateCommand(command);
                    statement.ExecuteNonQuery();
                }
            }
        }

        /************** Schemaunabhängige Basismethoden *************************/
        private T GetObject<T>(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            where T : new()
        {
            // Returns the first matching row, or default (null for these classes) when nothing
            // matches. The predicate is translated to SQL by the library's table query.
            return _dbConn.Table<T>().FirstOrDefault(predicate);
        }
        private IEnumerable<T> GetObjects<T>(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            where T : new()
        {
            // ToList runs the query immediately, so the result does not depend on the connection's
            // state when the caller later enumerates it.
            return _dbConn.Table<T>().Where(predicate).ToList();
        }

        /// <summary>
        /// An Id of 0 marks a new object, which is inserted. Any other Id goes through
        /// InsertOrReplace, which overwrites the row with that primary key or inserts it if none
        /// exists. With runInTransaction false, the write joins whatever transaction the caller
        /// already has open.
        /// </summary>
        private void SaveObject<T>(T obj, bool runInTransaction = true) where T : IEntity<int>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(()=>
                                         {
                                             if (obj.Id == 0)
                                             {
                                                 _dbConn.Insert(obj);
                                             }
                                             else
                                             {
                                                 _dbConn.InsertOrReplace(obj);
                                             }
                                         }
                                        );
            }
            else
            {
                if (obj.Id == 0)
                {
                    _dbConn.Insert(obj);
                }
                else
                {
                    _dbConn.InsertOrReplace(obj);
                }
            }
        }

        /// <summary>
        /// Same rule as SaveObject, applied to every item. In transaction mode, an exception on any
        /// item rolls back the items written before it. An empty list writes nothing.
        /// </summary>
        private void SaveObjects<T>(IEnumerable<T> objectlist, bool runInTransaction = true) where T : IEntity<int>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                    {
                        foreach (var obj in objectlist)
                        {
                            if (obj.Id == 0)
                            {
                                _dbConn.Insert(obj);
                            }
                            else
                            {
                                _dbConn.InsertOrReplace(obj);
                            }
                        }
                    }
                );
            }
            else
            {
                foreach (var obj in objectlist)
                {
                    if (obj.Id == 0)
                    {
                        _dbConn.Insert(obj);
                    }
                    else
                    {
                        _dbConn.InsertOrReplace(obj);
                    }
                }
            }
        }

        /// <summary>
        /// An Id that is null, empty or equal to Guid.Empty counts as unset. Such an object gets a
        /// fresh Guid string, written back to obj, and is inserted; any other Id is upserted
        /// through InsertOrReplace. Callers can read the assigned Id from the object afterwards.
        /// </summary>
        private void SaveObjectWithUuid<T>(T obj, bool runInTransaction = true) where T : IEntity<string>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                {
                    if (!string.IsNullOrEmpty(obj.Id) && obj.Id != Guid.Empty.ToString())
                    {
                        _dbConn.InsertOrReplace(obj);
                    }
                    else
                    {
                        obj.Id = Guid.NewGuid().ToString();
                        _dbConn.Insert(obj);
                    }
                }
                );
            }
            else
            {
                if (!string.IsNullOrEmpty(obj.Id) && obj.Id != Guid.Empty.ToString())
                {
                    _dbConn.InsertOrReplace(obj);
                }
                else
                {
                    obj.Id = Guid.NewGuid().ToString();
                    _dbConn.Insert(obj);
                }
            }
        }

        /// <summary>
        /// Only a null or empty Id counts as unset here. An object with a set Id is updated
        /// together with its relationship links through UpdateWithChildren. A new object gets a
        /// fresh Guid and is inserted with InsertWithChildren recursively, which also inserts its
        /// related child objects and their own children.
        /// </summary>
        private void SaveObjectWithUuidAndChildren<T> (T obj, bool runInTransaction = true) where T : IEntity<string>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                {
                    if (!string.IsNullOrEmpty(obj.Id))
                    {
                        _dbConn.UpdateWithChildren(obj);
                    }
                    else
                    {
                        obj.Id = Guid.NewGuid().ToString();
                        _dbConn.InsertWithChildren(obj, recursive: true);
                    }
                }
                );
            }
            else
            {
                if (!string.IsNullOrEmpty(obj.Id))
                {
                    _dbConn.UpdateWithChildren(obj);
                }
                else
                {
                    obj.Id = Guid.NewGuid().ToString();
                    _dbConn.InsertWithChildren(obj, recursive: true);
                }
            }
        }

        /// <summary>
        /// Used in cases where we need to store only new children, but need to update changed parent and children.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="runInTransaction"></param>
        private void SaveObjectWithUuidAndExistingChildren<T>(T obj, bool runInTransaction = true)
            where T : IEntity<string>
        {
            // New parents are inserted alone and then passed to UpdateWithChildren. Unlike
            // SaveObjectWithUuidAndChildren, child objects are therefore not inserted; only links
            // to children that already exist are written.
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                    {
                        if (!string.IsNullOrEmpty(obj.Id))
                        {
                            _dbConn.UpdateWithChildren(obj);
                        }
                        else
                        {
                            obj.Id = Guid.NewGuid().ToString();
                            _dbConn.Insert(obj);
                            // new childs would be ignored, since they do not have an id, so we need to reapply the changes.
                            _dbConn.UpdateWithChildren(obj);
                        }
                    }
                    );
            }
            else
            {
                if (!string.IsNullOrEmpty(obj.Id))
                {
                    _dbConn.UpdateWithChildren(obj);
                }
                else
                {
                    obj.Id = Guid.NewGuid().ToString();
                    _dbConn.Insert(obj);
                    // new childs would be ignored, since they do not have an id, so we need to reapply the changes.
                    _dbConn.UpdateWithChildren(obj);
                }
            }
        }

        /// <summary>
        /// Per-item version of SaveObjectWithUuid with the same unset-Id rule. Every object with an
        /// unset Id has its Id overwritten in place with a new Guid string.
        /// </summary>
        private void SaveObjectsWithUuid<T>(IEnumerable<T> objectlist, bool runInTransaction = true)
            where T : class, IEntity<string>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                    {
                        foreach (var obj in objectlist)
                        {
                            if (!string.IsNullOrEmpty(obj.Id) && obj.Id != Guid.Empty.ToString())
                            {
                                _dbConn.InsertOrReplace(obj);
                            }
                            else
                            {
                                obj.Id = Guid.NewGuid().ToString();
                                _dbConn.Insert(obj);
                            }
                        }
                    }
                );
            }
            else
            {
                foreach (var obj in objectlist)
                {
                    if (!string.IsNullOrEmpty(obj.Id) && obj.Id != Guid.Empty.ToString())
                    {
                        _dbConn.InsertOrReplace(obj);
                    }
                    else
                    {
                        obj.Id = Guid.NewGuid().ToString();
                        _dbConn.Insert(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Per-item version of SaveObjectWithUuidAndExistingChildren. Only a null or empty Id
        /// triggers a new Guid followed by Insert and UpdateWithChildren; every other object is
        /// just updated with its links.
        /// </summary>
        private void SaveObjectsWithUuidAndExistingChildren<T>(IEnumerable<T> objectlist, bool runInTransaction = true)
            where T : IEntity<string>
        {
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                    {
                        foreach (var obj in objectlist)
                        {
                            if (!string.IsNullOrEmpty(obj.Id))
                            {
                                _dbConn.UpdateWithChildren(obj);
                            }
                            else
                            {
                                // we know the id was not set, so we can add it
                                obj.Id = Guid.NewGuid().ToString();
                                // new childs would be ignored, since they do not have an id, so we need to reapply the changes.                                
                                _dbConn.Insert(obj);
                                _dbConn.UpdateWithChildren(obj);
                            }
                        }
                    }
                );
            }
            else
            {
                foreach (var obj in objectlist)
                {
                    if (!string.IsNullOrEmpty(obj.Id))
                    {
                        _dbConn.UpdateWithChildren(obj);
                    }
                    else
                    {
                        // we know the id was not set, so we can add it
                        obj.Id = Guid.NewGuid().ToString();
                        // new childs would be ignored, since they do not have an id, so we need to reapply the changes.
                        _dbConn.Insert(obj);
                        _dbConn.UpdateWithChildren(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each id's row by primary key. The return value is the number of ids passed in,
        /// not the number of rows the database actually removed; an id without a row still counts.
        /// An empty list returns 0 without opening a transaction.
        /// </summary>
        private int DeleteObjects<T>(IReadOnlyCollection<int> idList, bool runInTransaction = true) where T : IEntity<int>
        {
            if (idList.Count == 0)
            {
                return 0;
            }

            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                {
                    foreach (var id in idList)
                    {
                        _dbConn.Delete<T>(id);
                    }
                });
            }
            else
            {
                foreach (var id in idList)
                {
                    _dbConn.Delete<T>(id);
                }
            }

            return idList.Count;
        }
        /// <summary>
        /// String-key overload with the same counting rule. idList is enumerated up to three times
        /// (count check, deletion loop, returned count), so a lazily computed sequence is
        /// recomputed each time and should be passed already materialized.
        /// </summary>
        private int DeleteObjects<T>(IEnumerable<string> idList, bool runInTransaction = true) where T : IEntity<string>
        {
            if (idList.Count() == 0)
            {
                return 0;
            }

            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                {
                    foreach (var id in idList)
                    {
                        _dbConn.Delete<T>(id);
                    }
                });
            }
            else
            {
                foreach (var id in idList)
                {
                    _dbConn.Delete<T>(id);
                }
            }

            return idList.Count();
        }

        /// <summary>
        /// Löscht alle Objekte des angegebenen Typs.
        /// </summary>
        /// <param name="runInTransaction"></param>
        /// <typeparam name="T"></typeparam>
        private void DeleteAllObjects<T>(bool runInTransaction = true) where T : IEntity<int>
        {
            // DeleteAll empties T's whole table. In transaction mode, a failure leaves the table
            // unchanged.
            if (runInTransaction)
            {
                _dbConn.RunInTransaction(() =>
                {
                    _dbConn.DeleteAll<T>();
                });
            }
            else
            {
                _dbConn.DeleteAll<T>();
            }
        }



        /************** Konfigurationsmethoden ***********************/

        /// <summary>
        /// Speichert die angegebenen Konfigurationseinträge in der Datenbank. Auf die Konfiguration in der Datenbank greift die Methode
        /// <see cref="GetKonfigurationen"/> zu. Wird ein Konfigurationseintrag mit einer vorhandenen Id übergeben, wird der alte Wert damit ersetzt.
        /// </summary>
        /// <param name="objectlist"></param>
        public void StoreKonfigurationen(IEnumerable<IKonfiguration> objectlist)
        {
            // Goes through SaveObjects, so entries with Id 0 are inserted and all others overwrite
            // the row with the same Id, all within one transaction.
            SaveObjects(objectlist);
        }


        /// <summary>
        /// Erstellt ein neues Konfigurationobjekt mit dem angegebenen Keywert bzw. gibt ein vorhandenes zur KeyId zugeordnetes Objekt zurück.
        /// Das Konfigurationobjekt wird nicht in die Datenbank gespeichert. Um die Änderungen festzuschreiben, muss die Methode
        /// <see cref="StoreKonfigurationen"/> aufgerufen werden.
        /// </summary>
        /// <param name="keyId"></param>
        /// <param name="wert"></param>
        /// <returns></returns>
        public IKonfiguration CreateOrGetKonfiguration(string keyId, string wert, ETyp typ)
        {
            // Find returns the first row whose KeyId matches, or null. For an existing row, only
            // the in-memory object is changed; it keeps its Id, so a later StoreKonfigurationen
            // replaces that row. A new object has Id 0 and is inserted on store. Example: if key
            // "A" exists with Id 5, the returned object has Id 5 and the new Wert.
            var konfiguration = _dbConn.Find<DBTables.Konfiguration>(n => n.KeyId == keyId);
            if (konfiguration != null)
            {
                konfiguration.Wert = wert;
                konfiguration.Typ = typ;
            }
            else
            {
                konfiguration = new DBTables.Konfiguration()
                {
                    KeyId = keyId,
                    Wert = wert,
                    Typ = typ
                };
            }

            return konfiguration;
        }

        /// <summary>
        /// Liefert alle Konfiguration
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IKonfiguration> GetKonfigurationen()
        {
            // The always-true predicate returns every configuration row as a fully loaded list.
            return GetObjects<DBTables.Konfiguration>(n => true);
        }

        public void DeleteKonfigurationen(IEnumerable<int> idList)
        {
            // ToList turns the sequence into the IReadOnlyCollection<int> required by the integer
            // DeleteObjects overload. The returned count is discarded.
            DeleteObjects<DBTables.Konfiguration>(idList.ToList());
        }
    }
}
