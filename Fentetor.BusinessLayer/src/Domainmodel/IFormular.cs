/*
 * A filled-in form keyed by Guid. It may link to a template, to an order by int id or to a
 * Handauftrag by Guid, and it records its author as RessourceId along with a zoned timestamp. It
 * also carries the material and time bookings recorded on it.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IFormular : IEntity<Guid>
    {
        Guid? FormularvorlageId { get; set; }

        /// <summary>
        /// Formulartyp is a plain int rather than an enum.
        /// </summary>
        int Formulartyp { get; set; }

        ZonedDateTime Zeitstempel { get; set; }

        int? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        RessourceId ErfasserId { get; set; }

        string Adresse { get; set; }

        string Projekt { get; set; }

        LocalDate? Leistungsdatum { get; set; }

        string Leistungsinfo { get; set; }

        string Belegnummer { get; set; }

        string Dateiname { get; set; }

        IEnumerable<IMaterialbuchung> Materialbuchungen { get; set; }

        IEnumerable<IFormularZeitbuchung> Zeitbuchungen { get; set; }
    }
}
