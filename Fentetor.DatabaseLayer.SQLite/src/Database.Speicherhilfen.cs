namespace Fentetor.DatabaseLayer.SQLite
{
    using System;
    using System.Collections.Generic;
    using Common.Interfaces;
    using NodaTime;
    using SQLite;
    using SQLiteNetExtensions;
    using SQLiteNetExtensions.Extensions;
    using Tables;
    using Xamarin.Forms;
    using IEntity = Fentetor.BusinessLayer.Domainmodel.IEntity<string>;

    /// <summary>Datenbankzugriff mittels SQLite.</summary>
    public partial class Database : IDatabaseService,
        IArbeitsplanRepository,
        IAuftragRepository,
        IFehlzeitRepository,
        ISaldolisteRepository,
        IAuftragsdatenRepository,
        IDatenabgleichRepository,
        IFormularRepository,
        IFormularzwischenstandRepository,
        IKonfigurationRepository,
        ILeistungRepository,
        IMediumRepository,
        IMitarbeiterRepository,
        IRessourcendateiRepository,
        IUrlaubsantragRepository,
        IZeitbuchungRepository,
        ITextbausteinRepository,
        IUebernachtungsRepository,
        IMaterialstammRepository,
        ITerminlisteRepository,
        IDisposable
    {
        /// <summary>Saves the list of items.</summary>
        /// <param name="objectlist">Objektliste</param>
        /// <typeparam name="T">Objekttyp innerhalb der Liste</typeparam>
        internal void InsertOrUpdateItemInTransaction<T>(IEnumerable<T> objectlist) where T : new()
        {
            // Every existing row of the table is removed before the new list is written, so the
            // list replaces the whole table rather than merging into it. The delete and InsertAll
            // share one transaction, so a failing InsertAll keeps the old rows.
            // An empty list leaves the table empty.
            this._dbConn.RunInTransaction(() => { this._dbConn.Table<T>().Delete(item => true); this._dbConn.InsertAll(objectlist); });
        }

        private void AddOrUpdateWithChildren<T>(T obj) where T : IEntity
        {
            // The check and the write share one transaction, so a failure during the cascaded
            // child writes rolls back the parent row as well.
            this._dbConn.RunInTransaction(() =>
            {
                // A non-empty Id counts as an existing row and is updated together with its
                // children. A null or empty Id counts as new.
                if (!string.IsNullOrEmpty(obj.Id))
                {
                    this._dbConn.UpdateWithChildren(obj);
                }
                else
                {
                    // New entities get a fresh GUID string before insertion, and the caller's
                    // object keeps that Id afterwards.
                    obj.Id = Guid.NewGuid().ToString();
                    this._dbConn.InsertWithChildren(obj);
                }
            });
        }

        private void AddOrUpdateWithChildrenInTransaction<T>(T obj) where T : IEntity
        {
            this._dbConn.RunInTransaction(() =>
            {
                if (!string.IsNullOrEmpty(obj.Id))
                {
                    this._dbConn.UpdateWithChildren(obj);
                }
                else
                {
                    // The parent row is inserted first, and its relations are then written by
                    // UpdateWithChildren once the row exists under its new Id.
                    obj.Id = Guid.NewGuid().ToString();
                    this._dbConn.Insert(obj);
                    this._dbConn.UpdateWithChildren(obj);
                }
            });
        }

        private void SaveWithChildrenInTransaction<T>(IEnumerable<T> objectlist) where T : IEntity
        {
            // All items are saved in one outer transaction, and each AddOrUpdateWithChildren opens
            // its own nested transaction inside it.
            this._dbConn.RunInTransaction(() =>
            {
                foreach (var obj in objectlist)
                {
                    this.AddOrUpdateWithChildren(obj);
                }
            });
        }

        private void ReplaceAllWithChildrenInTransaction<T>(IEnumerable<T> objectlist) where T : IEntity
        {
            // All rows of T are deleted before the loop and in its transaction, so the list
            // replaces the table contents. If the loop fails, the old rows stay.
            this._dbConn.RunInTransaction(() =>
            {
                this._dbConn.DeleteAll<T>();
                foreach (var obj in objectlist)
                {
                    // After the delete, an item that already has an Id is inserted under that Id.
                    if (!string.IsNullOrEmpty(obj.Id))
                    {
                        this._dbConn.InsertWithChildren(obj);
                    }
                    else
                    {
                        obj.Id = Guid.NewGuid().ToString();
                        this._dbConn.Insert(obj);
                        this._dbConn.UpdateWithChildren(obj);
                    }
                }
            });
        }
    }
}
