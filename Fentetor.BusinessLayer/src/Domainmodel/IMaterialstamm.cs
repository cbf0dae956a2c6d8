/*
 * Bundles the material master data: materials, groups and units as read-only collections with
 * setters.
 */
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMaterialstamm
    {
        IReadOnlyCollection<IMaterial> Materialien { get; set; }
        IReadOnlyCollection<IMaterialgruppe> Materialgruppe { get; set; }
        IReadOnlyCollection<IEinheit> Einheit { get; set; }
    }
}
