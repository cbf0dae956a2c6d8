/*
 * Represents an employee as a resource. Three constructors fill different subsets of the
 * properties, so which fields are set depends on the constructor used. Only the first builds an
 * Adresse, the second sets Qualifikation and the app ids, and the third sets Ressourcenstatus and
 * uses Id 0. Reference properties that are not set stay null, and numbers that are not set keep
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    using bmi = Domainmodel.Implementation;

    internal class Mitarbeiter : IRessource, IMitarbeiter
    {
        /// <summary>
        /// Combines the six address parts into one new Adresse object. Tageskapazitaet and the
        /// department fields are set only by this constructor.
        /// </summary>
        public Mitarbeiter(int id, string personalnummer, string anrede, string vorname, string nachname, DateTime? geburtsdatum, Id<IAbteilung>? stammabteilungId, IAbteilung stammabteilung, string strasse, string hausnummer, string postleitzahl, string ort, string land, string laendercode, string farbe, EMitarbeiterstatus mitarbeiterstatus, int tageskapazitaet, bool tageskapazitaetAusZeitmodell, IEnumerable<EProdukt> produkte, string kuerzel)
        {
            Id = id;
            Personalnummer = personalnummer;
            Anrede = anrede;
            Vorname = vorname;
            Nachname = nachname;
            Geburtsdatum = geburtsdatum;
            StammabteilungId = stammabteilungId;
            Stammabteilung = stammabteilung;
            Adresse = new bmi.Adresse { Strasse = strasse, Hausnummer = hausnummer, Postleitzahl = postleitzahl, Ort = ort, Land = land, Laendercode = laendercode };
            Farbe = farbe;
            Mitarbeiterstatus = mitarbeiterstatus;
            Tageskapazitaet = tageskapazitaet;
            TageskapazitaetAusZeitmodell = tageskapazitaetAusZeitmodell;
            Produkte = produkte;
            Kuerzel = kuerzel;
        }

        /// <summary>
        /// Leaves Adresse, Produkte, Mitarbeiterstatus and Stammabteilung unset, so Adresse and
        /// Produkte are null on objects built this way.
        /// </summary>
        public Mitarbeiter(int id, string personalnummer, string anrede, string vorname, string nachname, string qualifikation, int? webAppId, int? app2Id, int? formId, string kuerzel)
        {
            Id = id;
            Personalnummer = personalnummer;
            Anrede = anrede;
            Vorname = vorname;
            Nachname = nachname;
            Qualifikation = qualifikation;
            WebAppId = webAppId;
            App2Id = app2Id;
            FormId = formId;
            Kuerzel = kuerzel;
        }

        /// <summary>
        /// Sets Id to 0 and leaves Anrede, Kuerzel and Adresse null.
        /// </summary>
        public Mitarbeiter(string personalnummer, string vorname, string nachname, EMitarbeiterstatus mitarbeiterstatus, ERessourcenstatus ressourcenstatus, bool tageskapazitaetAusZeitmodell, IEnumerable<EProdukt> produkte)
        {
            Id = 0;
            Personalnummer = personalnummer;
            Vorname = vorname;
            Nachname = nachname;
            Mitarbeiterstatus = mitarbeiterstatus;
            Ressourcenstatus = ressourcenstatus;
            TageskapazitaetAusZeitmodell = tageskapazitaetAusZeitmodell;
            Produkte = produkte;
        }

        public int Id { get; set; }

        public string Personalnummer { get; set; }

        public string Anrede { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Qualifikation { get; set; }

        public string Kuerzel { get; set; }

        /// <summary>
        /// Gives "Nachname, Vorname", for example "B, A" for Vorname "A" and Nachname "B". A null,
        /// empty or whitespace Vorname gives Nachname alone, which may itself be null.
        /// </summary>
        public string VollerName { get => string.IsNullOrWhiteSpace(Vorname) ? Nachname : string.Join(", ", Nachname, Vorname); }

        public DateTime? Geburtsdatum { get; set; }

        public Id<IAbteilung>? StammabteilungId { get; set; }

        public IAbteilung Stammabteilung { get; set; }

        /// <summary>
        /// Returns an empty sequence on each call and does not read the Abteilungen property.
        /// </summary>
        public IEnumerable<IAbteilung> GetAbteilungen()
        {
            return Enumerable.Empty<IAbteilung>();
        }

        public EMitarbeiterstatus Mitarbeiterstatus { get; set; }

        public IEnumerable<EProdukt> Produkte { get; set; }

        public IAdresse Adresse { get; set; }

        public string Farbe { get; set; }

        /// <summary>
        /// Set by no constructor, so null until assigned.
        /// </summary>
        public IEnumerable<IAbteilung> Abteilungen { get; set; }

        public ERessourcenstatus Ressourcenstatus { get; set; }

        public int Tageskapazitaet { get; set; }

        public bool TageskapazitaetAusZeitmodell { get; set; }

        public int? WebAppId { get; set; }

        public int? App2Id { get; set; }

        public int? FormId { get; set; }

        /// <summary>
        /// Includes only Id, the two names and App2Id; null values print as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id={0}, Nachname={1}, Vorname={2}, App2Id={3}", Id, Nachname, Vorname, App2Id);
        }
    }
}
