/*
 * Gives access to the material master data from the database and caches it after its first use.
 * All lookups go through the lazily loaded Materialstamm property, and DatenNeuLaden clears the
 * cache so the next access reloads it. Unit abbreviations come from the master data only when it
 * contains units and the MaterialbuchungMitStammdaten setting is on. Otherwise a fixed list of
 * common units is returned.
 */
using System.Collections.Generic;
using System.Linq;

using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;

namespace Fentetor.App2.Services
{
    public class MaterialService
    {
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;

        public readonly IAlertHandler App;

        public MaterialService (
            IAlertHandler app,
            IDatabaseService db,
            AppKonfig konfig)
        {
            _db = db;
            _konfig = konfig;
            App = app;
        }


        /// <summary>
        /// Holds the cached master data; null means it is not loaded yet or DatenNeuLaden has
        /// cleared it.
        /// </summary>
        private IMaterialstamm _materialstamm;
        public IMaterialstamm Materialstamm
        {
            get
            {
                if (_materialstamm != null)
                {
                    return _materialstamm;
                }
                _materialstamm = _db.GetMaterialstamm();

                return _materialstamm;
            }
        }

        public IReadOnlyCollection<string> GetAlleEinheitenkuerzel()
        {
            // Einheit.Any() is checked first, so the master data is loaded even when the setting
            // is off. For example, with three units stored but the setting false, the fixed list
            // of 16 abbreviations is returned.
            return this.Materialstamm.Einheit.Any() && _konfig.GetKonfig(AppKonfig.MaterialbuchungMitStammdaten).Wert
               ? this.Materialstamm.Einheit.Select(e => e.Kuerzel).ToList()
               : new List<string>()
               {
                    "Stk.",
                    "m",
                    "m²",
                    "kg",
                    "l",
                    "m³",
                    "Pkg.",
                    "Rollen",
                    "Sack",
                    "Gebinde",
                    "pauschal",
                    "cm",
                    "km",
                    "t",
                    "Std.",
                    "Tage",
               };
        }

        public IMaterial GetMaterial(MaterialId mtId)
        {
            // Compares against mtId.Value and returns null when no material has that id.
            return Materialstamm.Materialien.FirstOrDefault(m => m.Id == mtId.Value);
        }

        public string GetEinheitkuerzel(EinheitId id)
        {
            var einheit = this.Materialstamm.Einheit.FirstOrDefault(e => e.Id == id);
            // An unknown unit id yields an empty string, not null.
            return einheit == null ? "" : einheit.Kuerzel;
        }

        public void DatenNeuLaden()
        {
            // Only drops the cache; the reload happens on the next Materialstamm access.
            _materialstamm = null;
        }
    }
}
