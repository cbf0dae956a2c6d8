/*
 * Contract for the material master data: stored in one call from web service items for materials,
 * groups and units, deleted by material ids, and read back as one IMaterialstamm.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Materialstamm in der Datenbank.
    /// </summary>
    public interface IMaterialstammRepository
    {
        void StoreMaterialstamm(IReadOnlyCollection<MaterialWebServiceItem> materialienList, IReadOnlyCollection<MaterialgruppeWebServiceItem> gruppenList, IReadOnlyCollection<EinheitWebServiceItem> einheitenList);

        void DeleteMaterialien(IReadOnlyCollection<int> idList);

        IMaterialstamm GetMaterialstamm();
    }
}
