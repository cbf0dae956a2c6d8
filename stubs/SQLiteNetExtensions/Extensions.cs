// Stand-in for the SQLiteNetExtensions package, which NuGet here does not serve: reads and writes the OneToMany and ManyToMany lists of sqlite-net rows by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Reading fills every relationship list of the row; with recursive, children whose relation has CascadeRead are
    /// filled too (each row once). Writing sets the children's foreign keys and rewrites the intermediate rows; with
    /// recursive, children whose relation has CascadeInsert are written first. ReadOnly relations and null lists are
    /// not written.
    /// </summary>
    public static class SQLiteExtensions
    {
        public static T FindWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var map = conn.GetMapping(typeof(T));
            var obj = conn.Find(Wert(pk, map.PK.ColumnType), map);
            if (obj != null)
            {
                Lesen(conn, obj, recursive, new Dictionary<string, object> { [Schluessel(conn, obj)] = obj });
            }
            return (T)obj;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var liste = filter == null ? conn.Table<T>().ToList() : conn.Table<T>().Where(filter).ToList();
            var gelesen = liste.ToDictionary(o => Schluessel(conn, o), o => (object)o);
            liste.ForEach(o => Lesen(conn, o, recursive, gelesen));
            return liste;
        }

        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            Schreiben(conn, element, recursive, false, new HashSet<object>());
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            var geschrieben = new HashSet<object>();
            foreach (var element in elements)
            {
                Schreiben(conn, element, recursive, true, geschrieben);
            }
        }

        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            conn.Update(element);
            Verknuepfen(conn, element);
        }

        private static void Lesen(SQLiteConnection conn, object obj, bool recursive, Dictionary<string, object> gelesen)
        {
            var pk = conn.GetMapping(obj.GetType()).PK.GetValue(obj);
            foreach (var (prop, attr) in Beziehungen(obj.GetType()))
            {
                var kindMap = conn.GetMapping(ElementTyp(prop));
                IEnumerable<object> kinder;
                if (attr is ManyToManyAttribute mm)
                {
                    var zwMap = conn.GetMapping(mm.IntermediateType);
                    var zuKind = FremdSchluessel(zwMap, kindMap.MappedType);
                    kinder = conn.Query(zwMap, $"select * from \"{zwMap.TableName}\" where \"{FremdSchluessel(zwMap, obj.GetType()).Name}\" = ?", pk)
                        .Select(z => conn.Find(Wert(zuKind.GetValue(z), kindMap.PK.ColumnType), kindMap)).Where(k => k != null);
                }
                else
                {
                    kinder = conn.Query(kindMap, $"select * from \"{kindMap.TableName}\" where \"{FremdSchluessel(kindMap, obj.GetType()).Name}\" = ?", pk);
                }
                var liste = (IList)Activator.CreateInstance(prop.PropertyType);
                foreach (var kind in kinder)
                {
                    var schluessel = Schluessel(conn, kind);
                    if (gelesen.TryGetValue(schluessel, out var bekannt))
                    {
                        liste.Add(bekannt);
                        continue;
                    }
                    gelesen[schluessel] = kind;
                    if (recursive && attr.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                    {
                        Lesen(conn, kind, true, gelesen);
                    }
                    liste.Add(kind);
                }
                prop.SetValue(obj, liste);
            }
        }

        private static void Schreiben(SQLiteConnection conn, object obj, bool recursive, bool ersetzen, HashSet<object> geschrieben)
        {
            if (!geschrieben.Add(obj))
            {
                return;
            }
            var pk = conn.GetMapping(obj.GetType()).PK;
            // A new auto-increment row (key 0) is inserted, so that it gets its key.
            if (ersetzen && !(pk.IsAutoInc && Convert.ToInt64(pk.GetValue(obj)) == 0))
            {
                conn.InsertOrReplace(obj);
            }
            else
            {
                conn.Insert(obj);
            }
            if (recursive)
            {
                foreach (var (prop, attr) in Beziehungen(obj.GetType()).Where(b => !b.Attr.ReadOnly && b.Attr.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert)))
                {
                    var kindMap = conn.GetMapping(ElementTyp(prop));
                    foreach (var kind in (IEnumerable)prop.GetValue(obj) ?? new object[0])
                    {
                        if (attr is OneToManyAttribute)
                        {
                            var fk = FremdSchluessel(kindMap, obj.GetType());
                            fk.SetValue(kind, Wert(pk.GetValue(obj), fk.ColumnType));
                        }
                        // Children are always inserted or replaced here, even under
                        // InsertWithChildren. The package passes the caller's choice on to the
                        // children, so there a plain insert of a child with an existing key fails.
                        Schreiben(conn, kind, true, true, geschrieben);
                    }
                }
            }
            Verknuepfen(conn, obj);
        }

        /// <summary>Points the children of each writable relation at obj (OneToMany) or rewrites the intermediate rows (ManyToMany).</summary>
        private static void Verknuepfen(SQLiteConnection conn, object obj)
        {
            var pk = conn.GetMapping(obj.GetType()).PK.GetValue(obj);
            foreach (var (prop, attr) in Beziehungen(obj.GetType()).Where(b => !b.Attr.ReadOnly))
            {
                if (!(prop.GetValue(obj) is IEnumerable kinder))
                {
                    continue;
                }
                var kindMap = conn.GetMapping(ElementTyp(prop));
                if (attr is ManyToManyAttribute mm)
                {
                    var zwMap = conn.GetMapping(mm.IntermediateType);
                    var zuMir = FremdSchluessel(zwMap, obj.GetType());
                    var zuKind = FremdSchluessel(zwMap, kindMap.MappedType);
                    // Every intermediate row of obj is deleted and inserted again, so such rows
                    // get new keys and lose any other columns. The package deletes only the links
                    // to children no longer listed and inserts only the new ones.
                    conn.Execute($"delete from \"{zwMap.TableName}\" where \"{zuMir.Name}\" = ?", pk);
                    foreach (var kind in kinder)
                    {
                        var zw = Activator.CreateInstance(mm.IntermediateType);
                        zuMir.SetValue(zw, Wert(pk, zuMir.ColumnType));
                        zuKind.SetValue(zw, Wert(kindMap.PK.GetValue(kind), zuKind.ColumnType));
                        conn.Insert(zw);
                    }
                }
                else
                {
                    // Only the listed children are pointed at obj. Children that still hold obj's
                    // key but are no longer in the list keep it here, whereas the package sets
                    // their key to null.
                    var fk = FremdSchluessel(kindMap, obj.GetType());
                    foreach (var kind in kinder)
                    {
                        fk.SetValue(kind, Wert(pk, fk.ColumnType));
                        conn.Execute($"update \"{kindMap.TableName}\" set \"{fk.Name}\" = ? where \"{kindMap.PK.Name}\" = ?", fk.GetValue(kind), kindMap.PK.GetValue(kind));
                    }
                }
            }
        }

        private static IEnumerable<(PropertyInfo Prop, RelationshipAttribute Attr)> Beziehungen(Type typ)
        {
            return typ.GetProperties()
                .Select(p => (p, p.GetCustomAttribute<RelationshipAttribute>(true)))
                .Where(b => b.Item2 != null);
        }

        private static Type ElementTyp(PropertyInfo prop)
        {
            return prop.PropertyType.GetGenericArguments()[0];
        }

        private static TableMapping.Column FremdSchluessel(TableMapping map, Type ziel)
        {
            var prop = map.MappedType.GetProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType == ziel);
            return map.FindColumnWithPropertyName(prop.Name);
        }

        private static string Schluessel(SQLiteConnection conn, object obj)
        {
            return obj.GetType().FullName + "|" + conn.GetMapping(obj.GetType()).PK.GetValue(obj);
        }

        /// <summary>Converts a key to the column's type, e.g. a Guid to the string of a text key.</summary>
        private static object Wert(object wert, Type ziel)
        {
            ziel = Nullable.GetUnderlyingType(ziel) ?? ziel;
            if (wert == null || ziel.IsInstanceOfType(wert))
            {
                return wert;
            }
            return ziel == typeof(string) ? wert.ToString() : Convert.ChangeType(wert, ziel);
        }
    }
}
