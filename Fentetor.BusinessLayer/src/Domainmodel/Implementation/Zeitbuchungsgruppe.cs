/*
 * Groups the IZeitbuchung entries of one ErfasserId on one Datum together with a set of ITeam;
 * Datum and ErfasserId are fixed at construction, while Id, Teams and Zeitbuchungen can be
 * replaced later through their setters.
 */
using System;
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Zeitbuchungsgruppe : IZeitbuchungsgruppe
    {
        public Guid Id { get; set; }
        public LocalDate Datum { get; }
        public RessourceId ErfasserId { get; }
        public IEnumerable<ITeam> Teams { get; set; }
        public IEnumerable<IZeitbuchung> Zeitbuchungen { get; set; }

        public Zeitbuchungsgruppe(
            Guid id,
            LocalDate datum,
            RessourceId erfasserId,
            IEnumerable<ITeam> teams,
            IEnumerable<IZeitbuchung> zeitbuchungen)
        {
            this.Id = id;
            this.Datum = datum;
            this.ErfasserId = erfasserId;
            this.Teams = teams;
            this.Zeitbuchungen = zeitbuchungen;
        }

        /// <summary>
        /// With this overload Teams and Zeitbuchungen stay null until assigned through their
        /// setters.
        /// </summary>
        public Zeitbuchungsgruppe(
            Guid id,
            LocalDate datum,
            RessourceId erfasserId)
        {
            this.Id = id;
            this.Datum = datum;
            this.ErfasserId = erfasserId;
        }

        public override string ToString()
        {
            // The collections are not enumerated: each prints through its own ToString, and a null
            // one as an empty value.
            return $"Id={this.Id}, Datum={this.Datum}, ErfasserId={this.ErfasserId}, " + 
                   $"Teams={this.Teams}, Zeitbuchungen={this.Zeitbuchungen}";
        }
    }
}
