/*
 * A read-only time line on a form: a date, optional start and end times, and duration and pause as
 * NodaTime Period. Employee details are held as text, and the employee id is optional.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IFormularZeitbuchung : IEntity<Guid>
    {
        Guid FormularId { get; }

        LocalDate Datum { get; }

        LocalTime? Von { get; }

        LocalTime? Bis { get; }

        Period Dauer { get; }

        Period Pause { get; }

        string MitarbeiterVollerName { get; }

        RessourceId? MitarbeiterId { get; }

        string Personalnummer { get; }

        string Qualifikation { get; }

        string Text1 { get; }

        string Text2 { get; }
    }
}
