/*
 * Declares storage for time bookings and the objects that tie them together. Bookings are created
 * from their full set of values and read through a predicate or through fixed queries by employee,
 * recorder or start instant. They are stored in bulk and deleted by int id. Teams, team bookings
 * and booking groups each have their own create, store and read methods. A team is built from a
 * group Guid and employee ids, a team booking from a team, and a group from a recorder id and a
 * date.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Zeitbuchungen, Teams, Teambuchungen und Zeitbuchungsgruppen in der Datenbank.
    /// </summary>
    public interface IZeitbuchungRepository
    {
        /// <summary>
        /// Only the end time is nullable, and the start and the end each take their own position.
        /// </summary>
        IZeitbuchung CreateZeitbuchung(Guid uuid, AuftragId? auftragsId, Guid? handauftragsId, LeistungId leistungsId, RessourceId erfasserId, RessourceId mitarbeiterId, string ordnerpfad, string auftragsbezeichnung, string handauftragsbezeichnung, string leistungsbezeichnung, string bemerkung, Guid? teambuchungId, Guid? zeitbuchungsgruppeId, ZonedDateTime von, ZonedDateTime? bis, IGeoposition posVon, IGeoposition posBis, bool istFeierabend, bool istUebertragen, EZeitbuchungStatus status, bool ausserHaus, int? gefahreneKilometer);

        /// <summary>
        /// The predicate is a Func delegate, so it can only be run as .NET code over the bookings
        /// and cannot be turned into a query.
        /// </summary>
        IEnumerable<IZeitbuchung> GetZeitbuchungen(Func<IZeitbuchung, bool> predicate);

        IEnumerable<IZeitbuchung> GetZeitbuchungenAbZeitpunktFuerMitarbeiter(Instant start, RessourceId mitarbeiterId);

        IEnumerable<IZeitbuchung> GetZeitbuchungenOffenVonErfasser(RessourceId erfasserId);

        IEnumerable<IZeitbuchung> GetZeitbuchungenOffenVonMitarbeiter(RessourceId mitarbeiterId);

        IEnumerable<IZeitbuchung> GetZeitbuchungenNichtUebertragen();

        void StoreZeitbuchungen(IEnumerable<IZeitbuchung> objectlist);

        int DeleteZeitbuchungen(IEnumerable<int> idList);

        ITeam CreateTeam(Guid zeitbuchungsgruppeId, IEnumerable<RessourceId> mitarbeiterIds);

        void StoreTeam(ITeam team);

        ITeam GetTeam(Guid teamId);

        ITeambuchung CreateTeambuchung(ITeam team);

        void StoreTeambuchung(ITeambuchung teambuchung);

        IEnumerable<ITeambuchung> GetOffeneTeambuchungen(List<Guid> offeneTeambuchungenIds);

        IZeitbuchungsgruppe CreateZeitbuchungsgruppe(RessourceId erfasserId, LocalDate datum);

        void StoreZeitbuchungsgruppe(IZeitbuchungsgruppe zbg);

        IEnumerable<IZeitbuchungsgruppe> GetZeitbuchungsgruppen(IReadOnlyCollection<ITeambuchung> teambuchungen);

        IEnumerable<IZeitbuchungsgruppe> GetZeitbuchungsgruppen(IReadOnlyCollection<Guid> zbgIds);
    }
}
