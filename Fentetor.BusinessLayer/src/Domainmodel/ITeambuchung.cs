/*
 * A team booking that groups time bookings and offers a same-minute check against a ZonedDateTime.
 */
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ITeambuchung
    {
        Guid Id { get; set; }

        Guid TeamId { get; }

        IEnumerable<IZeitbuchung> Zeitbuchungen { get; set; }

        bool IstSelbeMinute(ZonedDateTime zeit);
    }
}
