using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    /// <summary>
    /// Die Klasse <see cref="TerminlisteWebServiceItem"/> enthält die Datenstruktur des Termins für die REST API.
    /// </summary>
    public class TerminlisteWebServiceItem
    {
        /// <summary>
        /// Der eindeutige Bezeichner des Termins.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Der eindeutige Bezeichner des Auftrags.
        /// </summary>
        [JsonProperty("auftragsId")]
        public int? AuftragsId { get; set; }

        /// <summary>
        /// Startzeitpunkt des Termins.
        /// </summary>
        [JsonProperty("vonUtc")]
        public string VonUtc { get; set; }

        /// <summary>
        /// Endzeitpunkt des Termins.
        /// </summary>
        [JsonProperty("bisUtc")]
        public string BisUtc { get; set; }

        /// <summary>
        /// Betreff des Termins oder der Überschrift des Termins bei einer Wiederholung.
        /// </summary>
        [JsonProperty("betreff")]
        public string Betreff { get; set; }

        /// <summary>
        /// Notiz zu einem Termin.
        /// </summary>
        [JsonProperty("beschreibung")]
        public string Beschreibung { get; set; }

        /// <summary>
        /// Adresse zu einem Termin.
        /// </summary>
        [JsonProperty("ort")]
        public string Ort { get; set; }

        /// <summary>
        /// Nachname des Erstellers eines Termins.
        /// </summary>
        [JsonProperty("erstellerNachname")]
        public string ErstellerNachname { get; set; }

        /// <summary>
        /// Vorname des Erstellers eines Termins.
        /// </summary>
        [JsonProperty("erstellerVorname")]
        public string ErstellerVorname { get; set; }

        /// <summary>
        /// Der eindeutige Bezeichner des Verantwortlichen eines Termins.
        /// </summary>
        [JsonProperty("verantwortlicherId")]
        public int? VerantwortlicherId { get; set; }

        /// <summary>
        /// Grabsteinliste einer Wiederholung (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("tombstones")]
        public List<int> Tombstones { get; set; }

        /// <summary>
        /// Intervall Art der Wiederholung (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wiederholungsintervallId")]
        public int? WiederholungsintervallId { get; set; }

        /// <summary>
        /// Intervall der Wiederholung (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wiederholungsfrequenz")]
        public int? Wiederholungsfrequenz { get; set; }

        /// <summary>
        /// Intervall Endedatum der Wiederholung (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("endeDatum")]
        public string EndeDatum { get; set; }

        /// <summary>
        /// Anzahl der Wiederholung (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wiederholungsanzahl")]
        public int? Wiederholungsanzahl { get; set; }

        /// <summary>
        /// Wiederholungsart Montag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagMontag")]
        public bool? WochentagMontag { get; set; }

        /// <summary>
        /// Wiederholungsart Dienstag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagDienstag")]
        public bool? WochentagDienstag { get; set; }

        /// <summary>
        /// Wiederholungsart Mittwoch (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagMittwoch")]
        public bool? WochentagMittwoch { get; set; }

        /// <summary>
        /// Wiederholungsart Donnerstag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagDonnerstag")]
        public bool? WochentagDonnerstag { get; set; }

        /// <summary>
        /// Wiederholungsart Freitag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagFreitag")]
        public bool? WochentagFreitag { get; set; }

        /// <summary>
        /// Wiederholungsart Samstag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagSamstag")]
        public bool? WochentagSamstag { get; set; }

        /// <summary>
        /// Wiederholungsart Sonntag (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("wochentagSonntag")]
        public bool? WochentagSonntag { get; set; }

        /// <summary>
        /// Tag des Monats des Wiederholungstermins (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("tagDesMonats")]
        public int? TagDesMonats { get; set; }

        /// <summary>
        /// Tag der Woche (jeder ... des Monats) des Wiederholungstermins (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("tagDerWoche")]
        public int? TagDerWoche { get; set; }

        /// <summary>
        /// Wiederholungsart der Woche (der Tag) des Wiederholungstermins (Bei Einzeltermin nicht gesetzt)
        /// </summary>
        [JsonProperty("unterDerWoche")]
        public bool? UnterDerWoche { get; set; }

        /// <summary>
        /// Ganztags-Flag des Termins.
        /// </summary>
        [JsonProperty("ganzerTag")]
        public bool GanzerTag { get; set; }

        /// <summary>
        /// Terminart des Termins.
        /// </summary>
        [JsonProperty("terminartId")]
        public int TerminartId { get; set; }

        /// <summary>
        /// Resoucen des Termins.
        /// </summary>
        [JsonProperty("ressources")]
        public List<int> Ressources { get; set; }

        /// <summary>
        /// Last update of this item as UTC in the database
        /// </summary>
        [JsonProperty("lastUpdateUtc")]
        public string LastUpdateUtc { get; set; }

        /// <summary>
        /// Last date of syncdata
        /// </summary>
        [JsonProperty("Abgleichszeitpunkt")]
        public string Abgleichszeitpunkt { get; set; }
    }
}
