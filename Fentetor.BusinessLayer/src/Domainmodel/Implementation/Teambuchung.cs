/*
 * Holds the time bookings of one team booking and tests whether a time falls in the same minute as
 * the earliest of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Teambuchung : ITeambuchung
    {
        public Teambuchung(Guid id, Guid teamId, IEnumerable<IZeitbuchung> zeitbuchungen)
        {
            Id = id;
            TeamId = teamId;
            Zeitbuchungen = zeitbuchungen;
        }

        public Teambuchung(Guid id, Guid teamId)
        {
            Id = id;
            TeamId = teamId;
        }

        public Guid Id { get; set; }

        public Guid TeamId { get; }

        public IEnumerable<IZeitbuchung> Zeitbuchungen { get; set; }

        /// <summary>
        /// Picks the booking with the earliest Von by instant, then compares its local date, hour
        /// and minute with those of zeit. Seconds are ignored, so 08:15:40 and 08:15:05 on one date
        /// give true. An empty sequence gives false, and a null one, as left by the two-argument
        /// constructor, throws ArgumentNullException.
        /// </summary>
        public bool IstSelbeMinute(ZonedDateTime zeit)
        {
            var zeitbuchung = Zeitbuchungen.OrderBy(zb => zb.Von, ZonedDateTime.Comparer.Instant).FirstOrDefault();
            
            if (zeitbuchung != null)
            {
                if (zeitbuchung.Von.Date == zeit.Date)
                {
                    if (zeitbuchung.Von.Hour == zeit.Hour)
                    {
                        return zeitbuchung.Von.Minute == zeit.Minute;
                    }
                }
                return false;                
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("Id={0}, TeamId={1}", Id, TeamId);
        }
    }
}
