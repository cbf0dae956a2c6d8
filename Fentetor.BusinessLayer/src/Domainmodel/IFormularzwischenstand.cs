/*
 * A saved intermediate state of a form for an order or Handauftrag, with names, titles, a zoned
 * timestamp and the entered data as one string.
 */
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IFormularzwischenstand : IEntity<int>
    {
        int? AuftragsId { get; set; }

        Guid? HandauftragsId { get; set; }

        string Auftragsbezeichnung { get; set; }

        string Formularname { get; set; }

        string Formulartitel { get; set; }

        ZonedDateTime Zeitstempel { get; set; }

        string Eingabedaten { get; set; }
    }
}
