/*
 * Maps overnight-stay types, the material master and appointment lists between web service items,
 * SQLite table rows and business-layer domain objects, using the shared _dbConn connection and the
 * generic helpers GetObjects, DeleteObjects and DeleteAllObjects. Storing the material master
 * follows a fixed order: units replace the whole unit table, then groups are inserted or replaced,
 * then materials are written either with links to the groups just stored or, when no groups
 * arrived, without links. Reading works the other way round: non-deleted materials are loaded with
 * their groups, and each non-deleted group gets the IDs of the loaded materials that reference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite.Tables;
using SQLiteNetExtensions.Extensions;

namespace Fentetor.DatabaseLayer.SQLite
{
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
        #region Übernachtungen

        /// <summary>
        /// Never reads the database: it always builds a new object marked Original, and the zoned
        /// time becomes a UTC instant, e.g. 10:00 at offset +02:00 is stored as 08:00 UTC.
        /// </summary>
        public IUebernachtungsart CreateOrGetUebernachtungsart(int id, string bezeichnung, NodaTime.ZonedDateTime aenderungszeitpunkt)
        {
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Uebernachtungsart
            {
                Id = id,
                Bezeichnung = bezeichnung,
                Status = EStatus.Original,
                AenderungszeitpunktUtc = aenderungszeitpunkt.ToDateTimeUtc()
            };
        }

        public IEnumerable<IUebernachtungsart> GetAlleUebernachtungsarten()
        {
            // The predicate accepts every row, so deleted entries are returned too, unlike the
            // material queries below; Select is deferred, so mapping runs only when the caller
            // enumerates.
            return GetObjects<Tables.Uebernachtungsart>(ua => true).Select(CreateBOImplIUebernachtungsart);
        }

        private static IUebernachtungsart CreateBOImplIUebernachtungsart(Tables.Uebernachtungsart ua)
        {
            // StatusId is cast without a range check, so an unknown number survives as an unnamed
            // EStatus value; DateTime.Parse uses the current culture and throws FormatException on
            // an unreadable timestamp.
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Uebernachtungsart()
            {
                Id = ua.Id, 
                Bezeichnung = ua.Bezeichnung,
                Status = (EStatus)ua.StatusId,
                AenderungszeitpunktUtc = DateTime.Parse(ua.AenderungszeitpunktUtc)
            };
        }

        public int DeleteUebernachtungsarten(IReadOnlyCollection<int> idList)
        {
            return DeleteObjects<Tables.Uebernachtungsart>(idList, true);
        }

        #endregion

        #region Materialstamm

        public void StoreMaterialstamm(IReadOnlyCollection<MaterialWebServiceItem> materialienList, IReadOnlyCollection<MaterialgruppeWebServiceItem> gruppenList,
                                       IReadOnlyCollection<EinheitWebServiceItem> einheitenList)
        {
            // Units are stored first; a null unit list leaves the unit table as it is.
            StoreEinheiten(einheitenList);
            // Groups must be stored before materials because the linking path reuses these stored
            // rows; a null or empty group list returns an empty list and selects the path without
            // links.
            var gespMaterialGruppen = GetStoreMaterialgruppen(gruppenList);

            // Any non-empty group batch chooses the linking path, so whether materials get group
            // relationships depends on this call's group list, not on groups already in the
            // database.
            if (gespMaterialGruppen.Any())
            {
                // Materialien mit Materialgruppen in der DB speichern
                if (materialienList != null)
                    SetBeziehungMaterialMaterialgruppen(materialienList, gespMaterialGruppen);
            }
            else
            {
                // Materialien ohne Materialgruppen speichern
                if (materialienList != null)
                {
                    // The group IDs in each tuple are dropped on this path and Materialgruppen
                    // stays empty.
                    var vorhandMaterial = materialienList.Select(mt => CreateDBTablesMaterialienMappedWithGruppenIds(mt)).ToList();

                    foreach (var tuple in vorhandMaterial)
                    {
                        // Plain InsertOrReplace writes only the material row and does not write
                        // group relationships.
                        _dbConn.InsertOrReplace(tuple.Item1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the table row with an empty group list plus the item's group IDs, so the caller
        /// can fill the relationship afterwards.
        /// </summary>
        private (Material, List<int> gruppenIds) CreateDBTablesMaterialienMappedWithGruppenIds(MaterialWebServiceItem mt)
        {
            return (new Material
            {
                Id = mt.Id,
                StandardeinheitId = mt.StandardeinheitId,
                Nummer = mt.Nummer,
                Bezeichnung = mt.Bezeichnung,
                Langtext = mt.Langtext,
                Einkaufspreis = mt.Einkaufspreis,
                Verkaufspreis = mt.Verkaufspreis,
                StatusId = mt.StatusId,
                LetzteAenderungUtc = mt.LetzteAenderungUtc,
                Materialgruppen = new List<Materialgruppe>()
            }, mt.MaterialgruppenIds);

        }

        private void SetBeziehungMaterialMaterialgruppen(IReadOnlyCollection<MaterialWebServiceItem> materialien, IReadOnlyCollection<Materialgruppe> materialgruppen)
        {
            var tupleList = materialien.Select(m => CreateDBTablesMaterialienMappedWithGruppenIds(m)).ToList();

            foreach (var (mt, gruppenIds) in tupleList)
            {
                // Only groups from the current batch can be linked: a material listing groups 3
                // and 7 while the batch holds groups 3 and 5 ends up linked to group 3 alone.
                var materialMitNavigGruppen = materialgruppen.Where(mg => gruppenIds.Contains(mg.Id)).ToList();
                mt.Materialgruppen = materialMitNavigGruppen;
            }

            var materialienOhneBezugN = tupleList.Select(t => t.Item1).ToList();
            // SQLiteNetExtensions writes the material rows together with their group relationship
            // rows in one call.
            _dbConn.InsertOrReplaceAllWithChildren(materialienOhneBezugN);
        }

        public void DeleteMaterialien(IReadOnlyCollection<int> idList)
        {
            DeleteObjects<Material>(idList.ToList(), true);
        }

        private IReadOnlyCollection<Materialgruppe> GetStoreMaterialgruppen(IReadOnlyCollection<MaterialgruppeWebServiceItem> objList)
        {
            // Null input yields an empty list, which makes StoreMaterialstamm take the path
            // without links.
            if (objList == null)
                return new List<Materialgruppe>();

            var materialgruppen = objList.Select(mg => CreateDBTablesMaterialgruppen(mg)).ToList();

            foreach (var materialgruppe in materialgruppen)
            {
                 // Each group is inserted or replaced by ID, so stored groups missing from the
                 // batch remain, unlike units.
                 _dbConn.InsertOrReplace(materialgruppe);
            }

            // The returned table rows are the objects materials are linked to.
            return materialgruppen;
        }

        private static Materialgruppe CreateDBTablesMaterialgruppen(MaterialgruppeWebServiceItem mg)
        {
            return new Materialgruppe()
            {
                Id = mg.Id, 
                VaterId = mg.VaterId, 
                Bezeichnung = mg.Bezeichnung, 
                StatusId = mg.StatusId
            };
        }

        private void StoreEinheiten(IReadOnlyCollection<EinheitWebServiceItem> objList)
        {
            if (objList == null)
                return;

            var einheiten = objList.Select(en => CreateDBTablesEinheit(en)).ToList();
            // Every existing unit is deleted before insertion, so the table becomes an exact copy
            // of the list; an empty, non-null list clears it.
            DeleteAllObjects<Einheit>(false);
            _dbConn.InsertAll(einheiten);
        }

        private static Einheit CreateDBTablesEinheit(EinheitWebServiceItem en)
        {
            return new Einheit()
            {
                Id = en.Id, 
                Kuerzel = en.Kuerzel, 
                StatusId = en.StatusId
            };
        }

        public IMaterialstamm GetMaterialstamm()
        {
            var materialstamm = new Fentetor.BusinessLayer.Domainmodel.Implementation.Materialstamm();
            // Materials with Geloescht status are excluded, and their groups are loaded
            // non-recursively as child relationships.
            var materialData = _dbConn.GetAllWithChildren<Material>(mt => mt.StatusId != (long)EStatus.Geloescht, false);
            materialstamm.Materialien = materialData.Select(CreateBOImplMaterial).ToList();
            // Groups receive the material list built in the step before, so their MaterialIds come
            // from non-deleted materials only.
            var alleMg = GetMaterialgruppenOhneChildren(materialstamm.Materialien);
            materialstamm.Materialgruppe = alleMg.ToList();
            materialstamm.Einheit = GetAlleEinheiten().ToList();

            return materialstamm;
        }

        private static IMaterial CreateBOImplMaterial(Material mt)
        {
            // Depends on Materialgruppen having been loaded as children; the row IDs are wrapped
            // into MaterialgruppeId values.
            var mgIds = mt.Materialgruppen.Select(mg => new MaterialgruppeId(mg.Id)).ToList();

            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Material
            {
                Id = mt.Id, 
                StandardeinheitId = mt.StandardeinheitId, 
                Bezeichnung = mt.Bezeichnung, 
                Langtext = mt.Langtext, 
                Nummer = mt.Nummer,
                Einkaufspreis = mt.Einkaufspreis, 
                Verkaufspreis = mt.Verkaufspreis, 
                Status = (EStatus) mt.StatusId, 
                LetzteAenderungUtc = DateTime.Parse(mt.LetzteAenderungUtc), 
                MaterialgruppenIds = mgIds
            };
        }

        // Alle Materialgruppen mit allen Childs + Materialien incl Parent abholen
        private IEnumerable<IMaterialgruppe> GetMaterialgruppenWithChildren()
        {
            // Loads non-deleted groups with their materials non-recursively.
            var materialgruppen = _dbConn.GetAllWithChildren<Materialgruppe>(mg => mg.StatusId != (long)EStatus.Geloescht, false).ToList();

            var materialien = new List<IMaterial>();

            foreach (var mg in materialgruppen)
            {
                // A material in two groups is added twice to this combined list.
                materialien.AddRange(mg.Materialien.Select(mt => CreateBOImplMaterial(mt)).ToList());
            }

            // Each group is mapped against the combined list, so its material IDs are derived from
            // the materials' group IDs rather than its own navigation list.
            return materialgruppen.Select(mg => CreateBOImplMaterialgruppe(mg, materialien));
        }

        private IEnumerable<IMaterialgruppe> GetMaterialgruppenOhneChildren(IReadOnlyCollection<IMaterial> materialien)
        {
            return GetObjects<Materialgruppe>(mg => mg.StatusId != (long)EStatus.Geloescht)
                .ToList().Select(mg => CreateBOImplMaterialgruppe(mg, materialien));
        }

        private static IMaterialgruppe CreateBOImplMaterialgruppe(Materialgruppe mg, IReadOnlyCollection<IMaterial> materialien)
        {
            var materialienIds = new List<MaterialId>();

            if (materialien != null)
            {
                // Group membership is taken from the material side: a material listing groups 3
                // and 7 is counted for both group 3 and group 7.
                materialienIds = materialien.Where(mt => mt.MaterialgruppenIds.Contains((MaterialgruppeId)mg.Id))
                                            .Select(mt => new MaterialId(mt.Id)).ToList();
            }
            else
            {
                // Without a material list, the group's own loaded material rows are used; if they
                // were not loaded, the group gets no material IDs.
                if (mg.Materialien != null)
                    materialienIds = mg.Materialien.Select(mt => new MaterialId(mt.Id)).ToList();
            }

            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Materialgruppe()
                {
                    Id = mg.Id, 
                    VaterId = mg.VaterId, 
                    Bezeichnung = mg.Bezeichnung, 
                    Status = (EStatus) mg.StatusId, 
                    MaterialIds = materialienIds

                };
        }

        private IEnumerable<IEinheit> GetAlleEinheiten()
        {
            // Alles was nicht gelöscht ist
            return GetObjects<Einheit>(mg => mg.StatusId != (long)EStatus.Geloescht).Select(CreateBOImplEinheit);
        }

        private static IEinheit CreateBOImplEinheit(Einheit mg)
        {
            // The row ID is converted to the typed EinheitId.
            return new Fentetor.BusinessLayer.Domainmodel.Implementation.Einheit()
            {
                Id = (EinheitId)mg.Id, 
                Kuerzel = mg.Kuerzel,
                Status = (EStatus) mg.StatusId
            };
        }


        #endregion

        #region Terminliste

        public void StoreTerminliste(IReadOnlyCollection<TerminlisteWebServiceItem> objList)
        {
            // A null list leaves stored appointments untouched.
            if (objList == null)
                return;

            // All employees are read once and handed to every appointment conversion instead of
            // being queried per appointment.
            var mitarbeiter = GetObjects<Tables.Mitarbeiter>(n => true).ToList();
            var dbTermine = objList.Select(t => CreateDBTablesTermin(t, mitarbeiter)).ToList();

            // Events mit gespeicherten Mitarbeitern
            _dbConn.InsertOrReplaceAllWithChildren(dbTermine, false);
        }

        #endregion
    }
}
