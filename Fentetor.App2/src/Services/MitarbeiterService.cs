/*
 * Static helpers that act on behalf of the employee assigned to this device. Each of the three
 * data methods first calls GetMitarbeiterId, which reads the device id from the configuration and
 * resolves it to an employee. It then passes that id to the database for the group leader or for
 * the last saved employee selection.
 */
using System.Collections.Generic;

using Fentetor.App2.Models.Exceptions;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;

namespace Fentetor.App2.Services
{
    public class MitarbeiterService
    {
        public static IGruppenfuehrer GetGruppenfuehrer(IDatabaseService database, Konfig konfig)
        {
            var meId = GetMitarbeiterId(konfig, database);

            return database.GetGruppenfuehrer(meId);
        }

        public static IReadOnlyCollection<RessourceId> GetLetzteMitarbeiterauswahl(IDatabaseService database, Konfig konfig)
        {
            var meId = GetMitarbeiterId(konfig, database);

            return database.GetLetzteMitarbeiterauswahl(meId);
        }

        public static void SpeichereLetzteMitarbeiterauswahl(IEnumerable<RessourceId> mitarbeiterIds, IDatabaseService database, Konfig konfig)
        {
            var meId = GetMitarbeiterId(konfig, database);

            database.StoreLetzteMitarbeiterauswahl(meId, mitarbeiterIds);
        }

        /// <summary>
        /// Because every other method calls this first, an unknown device id makes all of them
        /// throw MitarbeiterGeraeteIdNichtInDatenbankException.
        /// </summary>
        public static RessourceId GetMitarbeiterId(Konfig konfig, IDatabaseService db)
        {
            var geraeteId = konfig.Get(Konfig.GeraeteId);

            var ma = db.GetMitarbeiterMitApp2Id(geraeteId);

            if (ma == null)
            {
                throw new MitarbeiterGeraeteIdNichtInDatenbankException(geraeteId);
            }

            return (RessourceId)ma.Id;
        }
    }
}
