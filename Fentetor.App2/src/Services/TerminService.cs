/*
 * Builds the appointment list for a given set of employees and pairs each entry with its order
 * when it has one. Recurring appointments are expanded into one entry per occurrence. The list and
 * the appointment types load lazily on first property access and stay cached for the life of the
 * instance, with no reset. GetTerminliste loads the appointments and fetches all referenced orders
 * in one call. It then expands series appointments through AppointmentItem,
 * SerialAppointmentGenerator and SerialAppointmentHelper and adds single appointments unchanged.
 * Because occurrences share their parent's id, lookups need both the id and the start time.
 */
using System;
using NodaTime;
using System.Collections.Generic;
using System.Linq;

using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.SerieAppointment;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;
using Fentetor.Utils.Intervals.Specialized.NodaTime;

namespace Fentetor.App2.Services
{
    public class TerminService
    {
        private readonly IDatabaseService _db;
        private readonly List<RessourceId> _maIds;
        private IReadOnlyCollection<(ITermin, Maybe<IAuftragLike>)> _terminliste;
        private readonly AppointmentItem2AppInterface _appointmentItemConverter;

        /// <summary>
        /// The first access runs the full load, including the series expansion and the order
        /// queries.
        /// </summary>
        public IReadOnlyCollection<(ITermin Termin,Maybe<IAuftragLike> Auftragstamm)> Terminliste
        {
            get
            {
                if (_terminliste != null)
                {
                    return _terminliste;
                }

                _terminliste = this.GetTerminliste();

                return _terminliste;
            }
        }

        private IReadOnlyCollection<ITerminart> _artliste;
        public IReadOnlyCollection<ITerminart> Artliste
        {
            get
            {
                if (_artliste != null)
                {
                    return _artliste;
                }

                _artliste = _db.GetAlleTerminarten().ToList();

                return _artliste;
            }
        }


        public TerminService(IDatabaseService db, List<RessourceId> maIds)
        {
            _db = db;
            _maIds = maIds;
            _appointmentItemConverter = new AppointmentItem2AppInterface();
        }

        private IReadOnlyCollection<(ITermin, Maybe<IAuftragLike>)> GetTerminliste()
        {
            var terminAuftraege = new List<(ITermin, Maybe<IAuftragLike>)>();
            var termins = _db.GetAlleTermineFuerMitarbeiter(_maIds).ToList();

            if (!termins.Any())
            {
                // An empty result is still a non-null list, so it is cached and not reloaded.
                return terminAuftraege;
            }
            // All referenced orders are loaded up front so each appointment's order is matched in
            // memory.
            var auftrags = GetTerminAuftraege(termins).ToList();

            // Only interval ids 1, 2, 4 and 5 count as series. Ids such as 3 or 6 match neither
            // this filter nor the single-appointment loop, so those appointments are not listed.
            var seriesTermins =
                    termins
                    .Where(t => t.WiederholungsintervallId == 1 || t.WiederholungsintervallId == 4 || t.WiederholungsintervallId == 2 || t.WiederholungsintervallId == 5)
                    // Without an interval, a series with neither end date nor count ends where
                    // RecurrenceBaseCreator pads it from today.
                    .Select( t=> _appointmentItemConverter.Convert(t, Maybe.None<IClosedLocalDateInterval>()));
                
            foreach (var item in seriesTermins)
            {
                // Finds the source appointment by the TerminId on the converted item; First throws
                // if none matches.
                var vaterTermin = termins.First(t => t.Id == item.TerminId);
                // This sets AuftragPfad on the parent before expansion, so every occurrence copies
                // the path.
                var tuple = this.GetTupleTerminAuftrag(vaterTermin, auftrags);
                terminAuftraege.AddRange(CreateVirtualTerminliste(tuple, item));
            }

            // Appointments with no interval or interval 0 are single and are added unchanged.
            foreach(var s in termins.Where(t => !t.WiederholungsintervallId.HasValue || t.WiederholungsintervallId == 0))
            {
                var tuple = this.GetTupleTerminAuftrag(s, auftrags);
                terminAuftraege.Add(tuple);
            }

            return terminAuftraege;
        }
        private (ITermin vaterTermin, Maybe<IAuftragLike> auftragsStamm) GetTupleTerminAuftrag(ITermin vaterTermin, IEnumerable<IAuftragLike> auftrags)
        {
            // Stays None when the appointment has no order id.
            var terminAuftraege = Maybe.None<IAuftragLike>();

            if (vaterTermin.AuftragsId.IsDefined())
            {
                terminAuftraege = auftrags
                    .FirstOrDefault(a => a.Id == vaterTermin.AuftragsId.UnsafeGet().Value)
                    .ToMaybe();

                var bezeichnung = SetAuftragOrdnerBezeichnung(terminAuftraege);

                // This writes to the passed appointment itself. When the Maybe holds no order, the
                // path becomes an empty list.
                vaterTermin.AuftragPfad = bezeichnung;
            }

            return (vaterTermin, terminAuftraege);
        }

        private IEnumerable<(ITermin, Maybe<IAuftragLike>)> CreateVirtualTerminliste((ITermin vaterTermin, Maybe<IAuftragLike> auftragsStamm) tuple, AppointmentItem item )
        {
            var generator = new SerialAppointmentGenerator(item);

            var reCurrence = generator.RecurrenceCreator().BuildRecurrence();

            var helper = new SerialAppointmentHelper(item);

            // An invalid pattern yields no entries, so that series contributes nothing to the
            // list.
            var patternvalid = helper.IsPatternValid(reCurrence);

            var vTerminliste = new List<(ITermin, Maybe<IAuftragLike>)>();

            if (patternvalid)
            {
                foreach (var date in helper.AllSeries(reCurrence))
                {
                    // Each occurrence keeps the parent's duration. For example, a parent running
                    // 09:00 to 10:30 gives an occurrence starting at 14:00 an end of 15:30.
                    var difference = item.BisTime - item.StartTime;
                    var enddate = date + difference;
                    var (vaterTermin, auftragsStamm) = tuple;

                    // The virtual appointment copies the order, creator, responsible person, type,
                    // timestamps and path from the parent.
                    var virtTermin = _appointmentItemConverter.ConvertBack(
                        item, 
                        date, 
                        enddate, 
                        vaterTermin.AuftragsId,
                        vaterTermin.ErstellerNachname,
                        vaterTermin.ErstellerVorname,
                        vaterTermin.VerantwortlicherId,
                        vaterTermin.TerminartId,
                        vaterTermin.LastUpdate,
                        vaterTermin.Abgleichszeitpunkt,
                        vaterTermin.AuftragPfad);

                    (Termin TerminTemp, Maybe<IAuftragLike> AuftragTemp) = (virtTermin, auftragsStamm);

                    // All occurrences of a series share the same order Maybe as their parent.
                    vTerminliste.Add((TerminTemp, AuftragTemp));
                }
            }

            return vTerminliste;
        }

        private IEnumerable<string> SetAuftragOrdnerBezeichnung(Maybe<IAuftragLike> terminAuftraege)
        {
            var terminAuftragPath = new List<string>();

            // The path is built only when an order is present, with indentation, using the
            // database service.
            if (terminAuftraege.TryGet(out var a))
            {
                terminAuftragPath = Fentetor.Apps.Common.Helper.AuftragLeistungFunctions.GetAuftragspfadMitEinrueckung(new Fentetor.Apps.Common.ViewModels.AuftragsbaumItem(a), _db).ToList();
            }

            return terminAuftragPath;
        }

        public (ITermin Termin, Maybe<IAuftragLike> Auftrag) GetTerminTupleByTerminId(TerminId id, LocalDateTime von)
        {
            // The occurrences of a series share its id; their start tells them apart.
            return
                Terminliste
                .FirstOrDefault(t => t.Item1.Id == id && t.Item1.Von == von);
        }


        private IEnumerable<IAuftragLike> GetTerminAuftraege(IReadOnlyCollection<ITermin> termine)
        {
            // Only appointments that have an order id are considered.
            var auftragsIds = termine.Select(t => t.AuftragsId).Where(t => t.IsDefined()).ToList();

            var auftraege = new List<IAuftragLike>();
            var ids = new List<AuftragId>();

            foreach(var id in auftragsIds)
            {
                var value = id.UnsafeGet();

                // Removes duplicates so each order is requested once. For example, three
                // appointments on the same order give one id.
                if(!ids.Contains( value ))
                {
                    ids.Add( value );
                }
            }

            // With no ids, the database call is skipped and an empty list is returned.
            if(ids.Any())
            {
                auftraege = _db.GetAuftraegeByIds(ids).ToList();
            }

            return auftraege;
        }

        public IEnumerable<IMitarbeiter> GetTerminMitarbeiters(IReadOnlyCollection<RessourceId> ids)
        {
            // Passes straight through to the database; the service's own employee list is not
            // used.
            return _db.GetMitarbeiterList(ids);
        }

        public IMitarbeiter GetTerminMitarbeiter(RessourceId id)
        {
            return _db.GetMitarbeiter(id);
        }
    }
}
