/*
 * Contract for the stored times of data synchronizations, looked up per Abgleichtyp as records or
 * as a NodaTime Instant.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Zeitpunkte der Datenabgleiche in der Datenbank.
    /// </summary>
    public interface IDatenabgleichRepository
    {
        void StoreDatenabgleich(IDatenabgleich da);

        IDatenabgleich CreateOrGetDatenabgleich(Abgleichtyp abgleichtyp, Instant zeitstempel);

        IDatenabgleich GetDatenabgleich(Abgleichtyp abgleichtyp);

        /// <summary>
        /// Instant is a struct, so this result can never be null; the name says a default is
        /// returned when there is no time.
        /// </summary>
        Instant GetAbgleichzeitpunktOrDefault(Abgleichtyp abgleichtyp);
    }
}
