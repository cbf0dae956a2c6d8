/*
 * Bundles material master data as read-only collections of materials, material groups and units,
 * each set as a whole collection.
 */
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Materialstamm : IMaterialstamm
    {
        public IReadOnlyCollection<IMaterial> Materialien { get; set; }

        public IReadOnlyCollection<IMaterialgruppe> Materialgruppe { get; set; }

        public IReadOnlyCollection<IEinheit> Einheit { get; set; }
    }
}
