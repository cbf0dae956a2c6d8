/*
 * Models an Urlaubsantrag as a mutable entity keyed by Guid that holds its date range, rating,
 * applicant and approver data and a status. The VonDatum and BisDatum setters adjust each other so
 * the range is never inverted, and the constructors rely on that by assigning VonDatum before
 * BisDatum. Status changes go through Stellen, Genehmigen, Ablehnen, Stornieren and Loeschen; the
 * three that take a BenutzerId funnel through ChangeState, which also records the approver, the
 * remark and the change time.
 */
using System;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Urlaubsantrag : IUrlaubsantrag, IEntity<Guid>
    {
        private LocalDate _vonDatum;
        private LocalDate _bisDatum;

        public Guid Id { get; set; }

        public LocalDate VonDatum
        {
            get
            {
                return _vonDatum;
            }
            set
            {
                // Equal values return early; this guard also ends the mutual calls between the two
                // setters. When the new start lies after the current end, the end is pulled up to
                // it: with Bis 3 May, setting Von to 7 May leaves both at 7 May.
                if (_vonDatum == value)
                {
                    return;
                }

                _vonDatum = value;
                if (BisDatum < _vonDatum)
                {
                    BisDatum = _vonDatum;
                }
            }
        }

        public LocalDate BisDatum 
        {
            get
            {
                return _bisDatum;
            }
            set
            {
                // Mirror of the VonDatum setter: a new end before the current start drags the
                // start down, so with Von 7 May, setting Bis to 2 May gives 2 May for both.
                if (_bisDatum == value)
                {
                    return;
                }

                _bisDatum = value;
                if (VonDatum > _bisDatum)
                {
                    VonDatum = _bisDatum;
                }
            }
        }

        public Types.ETagesbewertung Tagesbewertung { get; set; }

        public Types.Abbautyp Abbautyp { get; set; }

        public LocalDate Antragsdatum { get; set; }

        public Types.EUrlaubsantragstatus Antragstatus { get; set; }

        public RessourceId AntragstellerId { get; set; }

        public IMitarbeiter Antragsteller { get; set; }

        /// <summary>
        /// Written by ChangeState with the user who last approved, rejected or cancelled; null
        /// until then unless the constructor that takes genehmigerId supplies it.
        /// </summary>
        public BenutzerId? GenehmigerId { get; set; }

        public IBenutzer Genehmiger { get; set; }

        public string GenehmigerVollerName { get; set; }

        public string BemerkungAntragsteller { get; set; }

        public string BemerkungGenehmiger { get; set; }

        public string Vertretung { get; set; }

        public Instant LetzteAenderungZeitpunkt { get; set; }

        public Instant? Abgleichszeitpunkt { get; set; }

        /// <summary>
        /// Leaves GenehmigerId, Antragsteller, Genehmiger, LetzteAenderungZeitpunkt and
        /// Abgleichszeitpunkt at their defaults.
        /// </summary>
        public Urlaubsantrag(
            Guid id,
            LocalDate vonDatum,
            LocalDate bisDatum,
            Types.ETagesbewertung tagesbewertung,
            Types.Abbautyp abbautyp,
            LocalDate antragsdatum,
            Types.EUrlaubsantragstatus antragstatus,
            int antragstellerId,
            string bemerkungAntragsteller,
            string bemerkungGenehmiger,
            string genehmigerVollerName,
            string vertretung)
        {
            this.Id = id;
            // Von is assigned before Bis, so an inverted pair collapses to the given bisDatum:
            // vonDatum 10 May with bisDatum 5 May ends with both dates at 5 May.
            this.VonDatum = vonDatum;
            this.BisDatum = bisDatum;
            this.Tagesbewertung = tagesbewertung;
            this.Abbautyp = abbautyp;
            this.Antragsdatum = antragsdatum;
            this.Antragstatus = antragstatus;
            this.AntragstellerId = antragstellerId;
            this.BemerkungAntragsteller = bemerkungAntragsteller;
            this.BemerkungGenehmiger = bemerkungGenehmiger;
            this.GenehmigerVollerName = genehmigerVollerName;
            this.Vertretung = vertretung;
        }

        public Urlaubsantrag(
            Guid id,
            LocalDate vonDatum,
            LocalDate bisDatum,
            Types.ETagesbewertung tagesbewertung,
            Types.Abbautyp abbautyp,
            LocalDate antragsdatum,
            Types.EUrlaubsantragstatus antragstatus,
            int antragstellerId,
            string bemerkungAntragsteller,
            string bemerkungGenehmiger,
            string genehmigerVollerName,
            string vertretung,
            Instant letzteAenderungZeitpunkt)
        {
            this.Id = id;
            this.VonDatum = vonDatum;
            this.BisDatum = bisDatum;
            this.Tagesbewertung = tagesbewertung;
            this.Abbautyp = abbautyp;
            this.Antragsdatum = antragsdatum;
            this.Antragstatus = antragstatus;
            this.AntragstellerId = antragstellerId;
            this.BemerkungAntragsteller = bemerkungAntragsteller;
            this.BemerkungGenehmiger = bemerkungGenehmiger;
            this.GenehmigerVollerName = genehmigerVollerName;
            this.Vertretung = vertretung;
            this.LetzteAenderungZeitpunkt = letzteAenderungZeitpunkt;
        }

        /// <summary>
        /// Takes the Antragsteller and Genehmiger objects and Abgleichszeitpunkt, but sets neither
        /// Abbautyp nor GenehmigerVollerName, which keep their defaults.
        /// </summary>
        public Urlaubsantrag(
            Guid id,
            LocalDate vonDatum,
            LocalDate bisDatum,
            Types.ETagesbewertung tagesbewertung,
            LocalDate antragsdatum,
            Types.EUrlaubsantragstatus antragstatus,
            RessourceId antragstellerId,
            IMitarbeiter antragsteller,
            string bemerkungAntragsteller,
            int? genehmigerId,
            IBenutzer genehmiger,
            string bemerkungGenehmiger,
            string vertretung,
            Instant letzteAenderungZeitpunkt,
            Instant? abgleichszeitpunkt)
        {
            this.Id = id;
            this.VonDatum = vonDatum;
            this.BisDatum = bisDatum;
            this.Tagesbewertung = tagesbewertung;
            this.Antragsdatum = antragsdatum;
            this.Antragstatus = antragstatus;
            this.AntragstellerId = antragstellerId;
            this.Antragsteller = antragsteller;
            this.BemerkungAntragsteller = bemerkungAntragsteller;
            this.GenehmigerId = genehmigerId;
            this.Genehmiger = genehmiger;
            this.BemerkungGenehmiger = bemerkungGenehmiger;
            this.Vertretung = vertretung;
            this.LetzteAenderungZeitpunkt = letzteAenderungZeitpunkt;
            this.Abgleichszeitpunkt = abgleichszeitpunkt;
        }

        /// <summary>
        /// Creates a new request with a fresh Guid; Antragstatus is not assigned, so it holds the
        /// enum's default value until Stellen or another transition sets it.
        /// </summary>
        public Urlaubsantrag(
            LocalDate vonDatum,
            LocalDate bisDatum,
            Types.ETagesbewertung tagesbewertung,
            LocalDate antragsdatum,
            RessourceId antragstellerId)
        {
            this.Id = Guid.NewGuid();
            this.VonDatum = vonDatum;
            this.BisDatum = bisDatum;
            this.Tagesbewertung = tagesbewertung;
            this.Antragsdatum = antragsdatum;
            this.AntragstellerId = antragstellerId;
        }

        public void Stellen()
        {
            // Refuses to file a request that is already Gestellt or Genehmigt; any other status,
            // including Abgelehnt or Storniert, may be filed again. Unlike the other transitions,
            // no approver, remark or timestamp is touched.
            if (new[] { Types.EUrlaubsantragstatus.Genehmigt, Types.EUrlaubsantragstatus.Gestellt }.Contains(this.Antragstatus))
            {
                throw new InvalidOperationException(
                    $"Ungültiger Statusübergang von {this.Antragstatus} auf {Types.EUrlaubsantragstatus.Gestellt}");
            }

            this.Antragstatus = Types.EUrlaubsantragstatus.Gestellt;
        }

        public void Genehmigen(
            BenutzerId benutzerId,
            string bemerkung)
        {
            // Any current status is accepted here; ChangeState sets Genehmigt and records who
            // approved and why.
            ChangeState(benutzerId, bemerkung, Types.EUrlaubsantragstatus.Genehmigt);
        }

        public void Ablehnen(
            BenutzerId benutzerId,
            string bemerkung)
        {
            // An approved request, cancelled or not, cannot be rejected; every other status, even
            // Abgelehnt itself, can.
            if (new[] { Types.EUrlaubsantragstatus.Genehmigt, Types.EUrlaubsantragstatus.GenehmigtStorniert }.Contains(
                this.Antragstatus))
            {
                throw new InvalidOperationException(
                    $"Ungültiger Statusübergang von {this.Antragstatus} auf {Types.EUrlaubsantragstatus.Abgelehnt}");
            }

            ChangeState(benutzerId, bemerkung, Types.EUrlaubsantragstatus.Abgelehnt);
        }

        public void Stornieren(
            BenutzerId benutzerId,
            string bemerkung)
        {
            // Genehmigt becomes GenehmigtStorniert, so an earlier approval stays visible in the
            // status; every other status becomes Storniert. The status is set first because
            // ChangeState receives it as the new state.
            this.Antragstatus = this.Antragstatus == Types.EUrlaubsantragstatus.Genehmigt
                ? Types.EUrlaubsantragstatus.GenehmigtStorniert
                : Types.EUrlaubsantragstatus.Storniert;
            ChangeState(benutzerId, bemerkung, this.Antragstatus);
        }

        public void Loeschen()
        {
            // Only the status changes: approver, remarks and LetzteAenderungZeitpunkt stay as they
            // were, and no transition is refused.
            this.Antragstatus = Types.EUrlaubsantragstatus.Geloescht; 
        }

        private void ChangeState(BenutzerId benutzerId, string bemerkungGenehmigung, Types.EUrlaubsantragstatus newState)
        {
            // The check runs before any field is written, so a failed check leaves the request
            // unchanged.
            Check.NotNull(benutzerId, nameof(benutzerId));
            this.Antragstatus = newState;
            this.GenehmigerId = benutzerId;
            this.BemerkungGenehmiger = bemerkungGenehmigung;
            // DateTimeOffset.Now carries the local offset, so the resulting Instant is the current
            // moment regardless of the machine's time zone.
            this.LetzteAenderungZeitpunkt = Instant.FromDateTimeOffset(System.DateTimeOffset.Now);
        }
    }
}
