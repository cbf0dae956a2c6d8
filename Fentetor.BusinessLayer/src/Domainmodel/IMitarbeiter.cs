/*
 * An employee entity with personal data, status, products, colour and the optional ids WebAppId,
 * App2Id and FormId. The home department is held as an optional typed id and an object, while
 * GetAbteilungen returns the departments. Tageskapazitaet is an int alongside the flag
 * TageskapazitaetAusZeitmodell.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.Utils.Containers;
using System;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IMitarbeiter : IEntity<int>
    {
        string Personalnummer { get; set; }

        string Anrede { get; set; }

        string Vorname { get; set; }

        string Nachname { get; set; }

        string Qualifikation { get; set; }

        string VollerName { get; }

        string Kuerzel { get; set; }

        /// <summary>
        /// Geburtsdatum is a nullable System.DateTime rather than a NodaTime date.
        /// </summary>
        DateTime? Geburtsdatum { get; set; }

        Id<IAbteilung>? StammabteilungId { get; set; }

        IAbteilung Stammabteilung { get; set; }

        IEnumerable<IAbteilung> GetAbteilungen();

        EMitarbeiterstatus Mitarbeiterstatus { get; set; }

        IEnumerable<EProdukt> Produkte { get; set; }

        string Farbe { get; set; }

        int? WebAppId { get; set; }

        int? App2Id { get; set; }

        int? FormId { get; set; }

        int Tageskapazitaet { get; set; }

        bool TageskapazitaetAusZeitmodell { get; set; }
    }
}
