/*
 * Records working time bookings for the current employee and for teams, storing them through the
 * database service. A stored booking is changed by marking the object Geloescht and storing it
 * together with a new Offen copy built from its values, so the record and its copy go out in one
 * call. Booking a time closes the employee's open booking by giving a copy a Bis and, unless it is
 * end of day, opens a new booking. When a position search is requested, the Uuid of the new or
 * closed booking is queued in one of two lists. A later PositionNachtragen call fills in PosVon or
 * PosBis for the queued bookings and empties both lists.
 */
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Fentetor.App2.Services
{
    public class ZeitbuchungService
    {
        private readonly IDatabaseService _sqdb;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        /// <summary>
        /// Uuids of newly opened bookings that still need a start position; filled by
        /// ErzeugeNeueBuchung and drained by PositionNachtragen, both under a lock on this list.
        /// </summary>
        private readonly List<Guid> _idsBuchungenDiePosVonBrauchen;
        /// <summary>
        /// Uuids of closed booking copies that still need an end position; filled by
        /// BeendeOffeneBuchung and drained by PositionNachtragen under a lock on this list.
        /// </summary>
        private readonly List<Guid> _idsBuchungenDiePosBisBrauchen;
        
        public ZeitbuchungService(IDatabaseService sqdb, AppKonfig konfig, Logger logger)
        {
            _sqdb = sqdb;
            _konfig = konfig;
            _logger = logger;
            _idsBuchungenDiePosVonBrauchen = new List<Guid>();
            _idsBuchungenDiePosBisBrauchen = new List<Guid>();
        }

        /// <summary>
        /// Switches the employee to the given order or hand order and service. Returns how many
        /// bookings were stored: 3 when an open booking existed (deleted original, closed copy, new
        /// booking), otherwise 1.
        /// </summary>
        public int ZeitBuchen(ZonedDateTime zeitstempelBuchung, int? auftragsId, Guid? handauftragsId, int leistungsId, string bemerkung,
            IGeoposition position, bool positionSuche, bool ausserHaus, int? gefahreneKilometer)
        {
            _logger.Info(GetType(), "ZeitBuchen()");

            return BearbeiteZeitbuchungen(zeitstempelBuchung, auftragsId, handauftragsId, 
                leistungsId, bemerkung, position, positionSuche, false, ausserHaus, gefahreneKilometer);
        }

        /// <summary>
        /// The order and service 0 passed on are never used, because with istFeierabend set no new
        /// booking is created. Returns 2 when an open booking was closed, otherwise 0, and nothing
        /// is stored.
        /// </summary>
        public int FeierabendBuchen(ZonedDateTime zeitstempelBuchung, string bemerkung, 
            IGeoposition position, bool positionSuche, bool ausserHaus, int? gefahreneKilometer)
        {
            _logger.Info(GetType(), "FeierabendBuchen()");

            return BearbeiteZeitbuchungen(zeitstempelBuchung, 0, null, 0, bemerkung, position, positionSuche, true, ausserHaus, gefahreneKilometer);
        }

        /// <summary>
        /// Collects every changed booking in one list so that closing the old booking and opening
        /// the next are written by a single StoreZeitbuchungen call.
        /// </summary>
        private int BearbeiteZeitbuchungen(ZonedDateTime zeitstempelBuchung, int? auftragsId, Guid? handauftragsId, int leistungsId, string bemerkung,         
            IGeoposition position, bool positionSuche, bool istFeierabend, bool ausserHaus, int? gefahreneKilometer)
        {
            var mitarbeiterId = MitarbeiterService.GetMitarbeiterId(_konfig, _sqdb);
            var buchungen = new List<IZeitbuchung>();
            // Null when the employee has no open booking; the new booking is then created without
            // closing anything.
            IZeitbuchung offeneBuchung = GetOffeneBuchung(mitarbeiterId);
            if (offeneBuchung != null)
            {
                BeendeOffeneBuchung(buchungen, offeneBuchung, zeitstempelBuchung, bemerkung, position, 
                    positionSuche, istFeierabend, ausserHaus, gefahreneKilometer);
                if (!istFeierabend)
                {
                    // The new booking gets ausserHaus false and 0 kilometres; the caller's
                    // ausserHaus and kilometre values go to the closed copy from
                    // BeendeOffeneBuchung.
                    ErzeugeNeueBuchung(buchungen, zeitstempelBuchung, mitarbeiterId, mitarbeiterId, 
                        auftragsId == null ? null : (AuftragId)auftragsId.Value, handauftragsId, 
                        (LeistungId)leistungsId, null, null, position, positionSuche, false, 0);
                }
            }
            else if (!istFeierabend)
            {
                ErzeugeNeueBuchung(buchungen, zeitstempelBuchung, mitarbeiterId, mitarbeiterId, 
                    auftragsId == null ? null : (AuftragId)auftragsId.Value, handauftragsId, 
                    (LeistungId)leistungsId, null, null, position, positionSuche, false, 0);
            }

            // The end-of-day case without an open booking leaves the list empty, so nothing is
            // logged or stored and 0 is returned.
            if (buchungen.Any())
            {
                _logger.Info(GetType(), $"BearbeiteZeitbuchungen(): Speichere {buchungen.Count} geänderte Buchung(en):");
                _logger.Info(GetType(), string.Join(Environment.NewLine, buchungen));
                _sqdb.StoreZeitbuchungen(buchungen);
            }

            return buchungen.Count;
        }
        
        /// <summary>
        /// Setzt die Zeitbuchung auf gelöscht und speichert sie zusammen mit einer offenen Kopie,
        /// die die geänderten Daten der Buchung enthält.
        /// </summary>
        /// <param name="buchung">Die zu speichernde Zeitbuchung</param>
        public void SpeichereBuchung(IZeitbuchung buchung)
        {
                // The passed object itself becomes the deleted record, while the copy takes all
                // its current values, including any field the caller has just changed, such as
                // PosVon.
                buchung.Status = EZeitbuchungStatus.Geloescht;
                var teilung = _sqdb.CreateZeitbuchung(buchung.Uuid, buchung.AuftragsId, buchung.HandauftragsId, buchung.LeistungsId,
                    buchung.ErfasserId, buchung.MitarbeiterId, buchung.Ordnerpfad, buchung.Auftragsbezeichnung, buchung.Handauftragsbezeichnung,
                    buchung.Leistungsbezeichnung, buchung.Bemerkung, buchung.TeambuchungId, buchung.ZeitbuchungsgruppeId, buchung.Von, buchung.Bis,
                    buchung.PosVon, buchung.PosBis, buchung.IstFeierabend, false, EZeitbuchungStatus.Offen, buchung.AusserHaus, buchung.GefahreneKilometer);
                // The deleted original and its open copy are stored in one call so the change is
                // written as a pair.
                var buchungen = new List<IZeitbuchung> {buchung, teilung};
                _sqdb.StoreZeitbuchungen(buchungen);
                _logger.Info(GetType(), $"SpeichereBuchung(), Setze Buchung auf gelöscht:{Environment.NewLine}{buchung}{Environment.NewLine}Erzeuge geänderte Kopie:{Environment.NewLine}{teilung}");
        }

        /// <summary>
        /// Sorts the open bookings by the instant of Von, newest first. With several open bookings
        /// the latest started one is returned and the others are only logged. Returns null when
        /// there is none.
        /// </summary>
        public IZeitbuchung GetOffeneBuchung(RessourceId mitarbeiterId)
        {
            var offenen = _sqdb.GetZeitbuchungenOffenVonMitarbeiter(mitarbeiterId).OrderByDescending(n => n.Von, ZonedDateTime.Comparer.Instant).ToList();
            if (offenen.Count > 1)
            {
                _logger.Error(GetType(), $"GetOffeneBuchung(mitarbeiterId={mitarbeiterId}): {offenen.Count} offene Buchungen!");
                _logger.Error(GetType(), string.Join(Environment.NewLine, offenen));
            }
            return offenen.FirstOrDefault();
        }

        /// <summary>
        /// Closes a booking by adding two entries to the list: the original marked Geloescht and a
        /// copy with the same Uuid. Von, PosVon and the order data come from the original. Bis,
        /// Bemerkung, PosBis, IstFeierabend, ausserHaus and kilometres come from the caller.
        /// </summary>
        private void BeendeOffeneBuchung(ICollection<IZeitbuchung> buchungen, IZeitbuchung buchung, ZonedDateTime zeitstempelBuchung, string bemerkung,
            IGeoposition position, bool positionSuche, bool istFeierabend, bool ausserHaus, int? gefahreneKilometer)
        {
            buchung.Status = EZeitbuchungStatus.Geloescht;
            buchungen.Add(buchung);

            var neueBuchung = _sqdb.CreateZeitbuchung(buchung.Uuid, buchung.AuftragsId, buchung.HandauftragsId, buchung.LeistungsId,
                buchung.ErfasserId, buchung.MitarbeiterId, buchung.Ordnerpfad, buchung.Auftragsbezeichnung, buchung.Handauftragsbezeichnung,
                buchung.Leistungsbezeichnung, bemerkung, buchung.TeambuchungId, buchung.ZeitbuchungsgruppeId, buchung.Von, zeitstempelBuchung, buchung.PosVon,
                position, istFeierabend, false, EZeitbuchungStatus.Offen, ausserHaus, gefahreneKilometer);
            buchungen.Add(neueBuchung);
            // An empty Uuid is not queued, so PositionNachtragen never looks up a booking by
            // Guid.Empty.
            if (positionSuche && neueBuchung.Uuid != Guid.Empty)
            {
                lock (_idsBuchungenDiePosBisBrauchen)
                {
                    _idsBuchungenDiePosBisBrauchen.Add(neueBuchung.Uuid);
                }
            }

            _logger.Info(GetType(), $"BeendeOffeneBuchung(): Setze offene Buchung auf gelöscht:{Environment.NewLine}{buchung}{Environment.NewLine}Setze Kopie auf abgeschlossen:{Environment.NewLine}{neueBuchung}");
        }

        /// <summary>
        /// Builds a fresh open booking with a new Guid, no Bis, no PosBis and an empty Bemerkung.
        /// Names and the folder path are looked up in the database so the booking carries them as
        /// text. A missing order id is stored as order 0.
        /// </summary>
        private void ErzeugeNeueBuchung(List<IZeitbuchung> buchungen, ZonedDateTime zeitstempelBuchung, RessourceId erfasserId, RessourceId mitarbeiterId,
            AuftragId? auftragsId, Guid? handauftragsId, LeistungId leistungsId, Guid? teambuchungId, Guid? zeitbuchungsgruppeId,
            IGeoposition position, bool positionSuche, bool ausserHaus, int? gefahreneKilometer)
        {
            // Position must not be null here even when a position search is requested; it becomes
            // the initial PosVon.
            Check.NotNull(buchungen, nameof(buchungen));
            Check.NotNull(zeitstempelBuchung, nameof(zeitstempelBuchung));
            Check.NotNull(position, nameof(position));

            // Bezeichnungen suchen und Ordnerpfade
            var auftrag = _sqdb.GetAuftragById(auftragsId);
            string handauftragsBezeichnung = null;
            if (handauftragsId.HasValue)
                handauftragsBezeichnung = _sqdb.GetHandauftragByUuid(handauftragsId.Value)?.Bezeichnung;
            string ordnerpfad = AuftragLeistungFunctions.GetOrdnerpfad(auftragsId, handauftragsId, _sqdb);

            // Leistungsbezeichnung
            var leistung = _sqdb.GetLeistung((LeistungId)leistungsId.Value);

            // Auftrag and Leistung may be missing; their names are then stored as null through the
            // null-conditional access.
            var neueBuchung = _sqdb.CreateZeitbuchung(Guid.NewGuid(), auftragsId ?? (AuftragId)0, handauftragsId, leistungsId, erfasserId, mitarbeiterId,
                ordnerpfad, auftrag?.BezeichnungGeraet, handauftragsBezeichnung, leistung?.Bezeichnung, "",
                teambuchungId, zeitbuchungsgruppeId, zeitstempelBuchung, null, position, null, false, false, EZeitbuchungStatus.Offen, ausserHaus, gefahreneKilometer);
            buchungen.Add(neueBuchung);
            // Only Uuids of bookings created with positionSuche are queued for a later PosVon.
            if (positionSuche && neueBuchung.Uuid != Guid.Empty)
            {
                lock (_idsBuchungenDiePosVonBrauchen)
                {
                    _idsBuchungenDiePosVonBrauchen.Add(neueBuchung.Uuid);
                }
            }

            _logger.Debug(GetType(), $"ErzeugeNeueBuchung(), neue Buchung:{Environment.NewLine}{neueBuchung}");
        }

        /// <summary>
        /// Trägt die Position in den vorgemerkten Buchungen nach (PosVon bzw. PosBis),
        /// sofern sie zeitlich zur Buchung passt, und speichert die Zeitbuchung.
        /// </summary>
        /// <param name="pos">Position, die am Mobilgerät erfasst wurde</param>
        public void PositionNachtragen(IGeoposition pos)
        {
            _logger.Debug(GetType(), "PositionNachtragen()");
            // Allowed distance between a position's capture time and the booking time. With a
            // configured 120 seconds and Von at 08:00:00, positions captured from 07:58:00 to
            // 08:02:00 are accepted.
            var toleranz = NodaTime.Duration.FromSeconds(_konfig.Get<Int32>(AppKonfig.PositionMaxAlterSekunden));
            // The lock covers the whole pass, so no Uuid can be queued while the list is iterated
            // and then cleared.
            lock (_idsBuchungenDiePosVonBrauchen)
            {
                foreach (var uuid in _idsBuchungenDiePosVonBrauchen)
                {
                    // Excludes Geloescht records, so after SpeichereBuchung only the current open
                    // copy with this Uuid is found.
                    var buchungen = _sqdb.GetZeitbuchungen(z => z.Uuid == uuid && z.Status != EZeitbuchungStatus.Geloescht);
                    if (buchungen == null)
                    {
                        _logger.Error(GetType(), $"PositionNachtragen(): Zeitbuchungen für UUID {uuid} nicht gefunden!");
                    }
                    else
                    {
                        foreach (var buchung in buchungen)
                        {
                            // Only a captured position with a defined timestamp is checked against
                            // the tolerance. Any other position is written without a time check in
                            // the else branch.
                            if (pos is ErfassteGeoposition erfasste && erfasste.Zeitstempel.IsDefined())
                            {
                                var zeit = erfasste.Zeitstempel.UnsafeGet();
                                if (zeit > buchung.Von.ToInstant() + toleranz)
                                {
                                    _logger.Warn(GetType(), $"Position zu neu für PosVon! UUID {uuid}");
                                    // A skipped booking is not retried, because the whole list is
                                    // cleared after the loop.
                                    continue;
                                }
                                if (zeit < buchung.Von.ToInstant() - toleranz)
                                {
                                    _logger.Warn(GetType(), $"Position zu alt für PosVon! UUID {uuid}");
                                    continue;
                                }
                                _logger.Info(GetType(), $"Trage PosVon nach, UUID {uuid}");
                                buchung.PosVon = pos;
                                // SpeichereBuchung marks this object deleted and stores an open
                                // copy that carries the new PosVon.
                                SpeichereBuchung(buchung);
                            }
                            else
                            {
                                _logger.Info(GetType(), $"Trage PosVon nach, UUID {uuid}");
                                buchung.PosVon = pos;
                                SpeichereBuchung(buchung);
                            }
                        }
                    }
                }
                // Clears every queued Uuid, including those not found or skipped for their time,
                // so each Uuid gets at most one attempt.
                _idsBuchungenDiePosVonBrauchen.Clear();
            }

            lock (_idsBuchungenDiePosBisBrauchen)
            {
                foreach (var uuid in _idsBuchungenDiePosBisBrauchen)
                {
                    var buchungen = _sqdb.GetZeitbuchungen(z => z.Uuid == uuid && z.Status != EZeitbuchungStatus.Geloescht);
                    if (buchungen == null)
                    {
                        _logger.Error(GetType(), $"PositionNachtragen(): Zeitbuchungen für UUID {uuid} nicht gefunden!");
                    }
                    else
                    {
                        foreach (var buchung in buchungen)
                        {
                            if (pos is ErfassteGeoposition erfasste && erfasste.Zeitstempel.IsDefined())
                            {
                                var zeit = erfasste.Zeitstempel.UnsafeGet();
                                // If Bis is null, the lifted arithmetic gives null and both
                                // comparisons are false, so the position is written without a time
                                // check.
                                if (zeit > buchung.Bis?.ToInstant() + toleranz)
                                {
                                    _logger.Warn(GetType(), $"Position zu neu für PosBis! UUID {uuid}");
                                    continue;
                                }
                                if (zeit < buchung.Bis?.ToInstant() - toleranz)
                                {
                                    _logger.Warn(GetType(), $"Position zu alt für PosBis! UUID {uuid}");
                                    continue;
                                }
                                _logger.Debug(GetType(), $"Trage PosBis nach, UUID {uuid}");
                                buchung.PosBis = pos;
                                // The closed copy is replaced again by a deleted record and a new
                                // copy that holds PosBis.
                                SpeichereBuchung(buchung);
                            }
                            else
                            {
                                _logger.Debug(GetType(), $"Trage PosBis nach, UUID {uuid}");
                                buchung.PosBis = pos;
                                SpeichereBuchung(buchung);
                            }
                        }
                    }
                }
                // Empties the PosBis queue the same way as the PosVon queue, regardless of
                // outcome.
                _idsBuchungenDiePosBisBrauchen.Clear();
            }
        }

        /// <summary>
        /// Team zum Buchen von Arbeiten, die als Gruppe erfasst werden anlegen.
        /// </summary>
        /// <param name="mitarbeiterIds">Mitarbeiter, die einem Team zugeordnet sind.</param>
        public ITeam CreateAndStoreTeam(IEnumerable<RessourceId> mitarbeiterIds)
        {

            // Reuses the open booking group when one exists, so several teams started on the same
            // day share one group.
            _logger.Debug(GetType(), "CreateTeam()");
            var zeitbuchungsgruppe = GetOffeneZeitbuchungsgruppe();
            if (zeitbuchungsgruppe == null)
            {
                var erfasserId = MitarbeiterService.GetMitarbeiterId(_konfig, _sqdb);
                // A new group is created for today's date with the current employee as recorder
                // and stored before the team, whose record refers to its Id.
                zeitbuchungsgruppe = _sqdb.CreateZeitbuchungsgruppe(erfasserId, 
                    CommonFunctions.GetNow().Date);
                _sqdb.StoreZeitbuchungsgruppe(zeitbuchungsgruppe);
                _logger.Debug(GetType(), $"Zeitbuchungsgruppe erstellt: {zeitbuchungsgruppe}");
            }

            var team = _sqdb.CreateTeam(zeitbuchungsgruppe.Id, mitarbeiterIds);
            _sqdb.StoreTeam(team);
            _logger.Debug(GetType(), $"Team erstellt: {team}");

            return team;   
        }

        /// <summary>
        /// Collects the team booking ids of all open bookings recorded by the current employee. The
        /// ids can repeat, because every member of a team booking has its own booking with the same
        /// TeambuchungId.
        /// </summary>
        public IReadOnlyCollection<ITeambuchung> GetOffeneTeambuchungen() {
            var erfasserId = MitarbeiterService.GetMitarbeiterId(_konfig, _sqdb);
            var ids = _sqdb.GetZeitbuchungenOffenVonErfasser(erfasserId)
                                       .Where(zb => zb.TeambuchungId != null)
                                       .Select(zb => zb.TeambuchungId.Value);
            return new ReadOnlyCollection<ITeambuchung>(_sqdb.GetOffeneTeambuchungen(ids.ToList()).ToList());
        }

        /// <summary>
        /// Finds the group from the currently open team bookings. Returns null when there is none;
        /// with more than one, the first is returned and the rest only logged.
        /// </summary>
        public IZeitbuchungsgruppe GetOffeneZeitbuchungsgruppe()
        {
            var offenTeamBuchungen = GetOffeneTeambuchungen();
            var zeitbuchungsgruppen = _sqdb.GetZeitbuchungsgruppen(offenTeamBuchungen).ToList();
            if (zeitbuchungsgruppen.Count > 1)
            {
                _logger.Error(GetType(), $"GetOffeneZeitbuchungsgruppe(): {zeitbuchungsgruppen.Count} offene Zeitbuchungsgruppen!");
                _logger.Error(GetType(), string.Join(Environment.NewLine, zeitbuchungsgruppen));
            }
            return zeitbuchungsgruppen.FirstOrDefault();
        }

        public ITeam GetTeam(Guid teamId)
        {
            return _sqdb.GetTeam(teamId);
        }

        /// <summary>
        /// Für Zeitbuchungen von Teams
        /// </summary>
        public void TeambuchungAnlegen(ZonedDateTime zeitstempelBuchung, AuftragId? auftragsId, Guid? handauftragsId, LeistungId leistungsId, ITeam team, IGeoposition position,
            bool ausserHaus, bool positionSuche)
        {
            // team must not be null; team.Id is read before any other work.
            _logger.Debug(GetType(), "TeambuchungAnlegen(), TeamId " + team.Id);
            var teamBuchung = _sqdb.CreateTeambuchung(team);
            var erfasserId = MitarbeiterService.GetMitarbeiterId(_konfig, _sqdb);
            // One booking per team member, all recorded by the current employee but booked for the
            // member, sharing the team booking Id and the team's group, with 0 kilometres.
            var zeitbuchungen = new List<IZeitbuchung>(team.Teammitglieder.Count());
            foreach (var mitarbeiter in team.Teammitglieder)
            {
                ErzeugeNeueBuchung(zeitbuchungen, zeitstempelBuchung, erfasserId, (RessourceId)mitarbeiter.Id, auftragsId, handauftragsId, leistungsId, 
                    teamBuchung.Id, team.ZeitbuchungsgruppeId, position, positionSuche, ausserHaus, 0);
            }
            // The member bookings are attached to the team booking and handed only to
            // StoreTeambuchung; no StoreZeitbuchungen call is made here.
            teamBuchung.Zeitbuchungen = zeitbuchungen;
            _sqdb.StoreTeambuchung(teamBuchung);
        }

        public void TeambuchungAbschliessen(ITeambuchung teambuchung, ZonedDateTime zeitstempelBuchung, string bemerkung,
            IGeoposition position, bool positionSuche, bool istFeierabend, bool ausserHaus, int? gefahreneKilometer)
        {
            Check.NotNull(teambuchung, nameof(teambuchung));
            _logger.Debug(GetType(), $"TeambuchungAbschliessen() Teambuchung={teambuchung}");

            var buchungen = new List<IZeitbuchung>();

            foreach (var zeitbuchung in teambuchung.Zeitbuchungen)
            {
                // Only member bookings that are still open and not deleted are closed, so a member
                // who left earlier keeps their own Bis.
                if (zeitbuchung.Bis == null && zeitbuchung.Status != EZeitbuchungStatus.Geloescht)
                {
                    BeendeOffeneBuchung(buchungen, zeitbuchung, zeitstempelBuchung, bemerkung, position,
                        positionSuche, istFeierabend, ausserHaus, gefahreneKilometer);
                }
            }

            // Each closed member adds two entries. When no member booking was open, an empty list
            // is still passed to StoreZeitbuchungen.
            _sqdb.StoreZeitbuchungen(buchungen);
        }

        /// <summary>
        /// Speichert die offenen, nicht gelöschten Zeitbuchungen einer Teambuchung erneut,
        /// jeweils als gelöschte Buchung und geänderte Kopie.
        /// </summary>
        /// <param name="teambuchung">Teambuchung, deren Zeitbuchungen gespeichert werden</param>
        public void TeambuchungAendern(ITeambuchung teambuchung)
        {
            Check.NotNull(teambuchung, nameof(teambuchung));

            _logger.Debug(GetType(), $"TeambuchungAendern() Teambuchung={teambuchung}");

            // Same filter as in TeambuchungAbschliessen. Each qualifying booking is stored by its
            // own SpeichereBuchung call rather than in one batch.
            foreach (var zeitbuchung in teambuchung.Zeitbuchungen)
            {
                if (zeitbuchung.Bis == null && zeitbuchung.Status != EZeitbuchungStatus.Geloescht)
                {
                    SpeichereBuchung(zeitbuchung);
                }
            }
        }
    }
}
