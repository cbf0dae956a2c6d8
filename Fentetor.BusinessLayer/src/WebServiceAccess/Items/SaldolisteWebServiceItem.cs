using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    /// <summary>
    /// Die Klasse <see cref="SaldolisteWebServiceItem"/> enthält die Datenstruktur der Saldoliste bezogen auf die REST API.
    /// </summary>
    public class SaldolisteWebServiceItem
    {
        /// <summary>
        /// Der eindeutige Bezeichner der Saldoliste.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Der eindeutige Bezeichner des Monteurs.
        /// </summary>
        [JsonProperty("ressourceId")]
        public int RessourceId { get; set; }

        /// <summary>
        /// Zeitstempel als UTC auf die sich die Saldoliste bezieht
        /// </summary>
        [JsonProperty("zeitstempelUtc")]
        public string ZeitstempelUtc { get; set; }

        /// <summary>
        /// Ueberstunden bezogen auf das Datum der Saldoliste
        /// </summary>
        [JsonProperty("ueberstundenkontostand")]
        public int? Ueberstundenkontostand { get; set; }

        /// <summary>
        /// Arbeitszeit des aktuellen Monats bezogen auf das Datum der Saldoliste
        /// </summary>
        [JsonProperty("arbeitszeitAktuellerMonat")]
        public int ArbeitszeitAktuellerMonat { get; set; }

        /// <summary>
        /// Arbeitszeit des Vormonats bezogen auf das Datum der Saldoliste
        /// </summary>
        [JsonProperty("arbeitszeitVormonat")]
        public int ArbeitszeitVormonat { get; set; }

        /// <summary>
        /// Monatssollzeit bezogen auf das Datum der Saldoliste
        /// </summary>
        [JsonProperty("monatssollzeit")]
        public double? Monatssollzeit { get; set; }

        /// <summary>
        /// Konfigurationseinstellung des Mandanten bezogen auf die Urlaubsberechnung Stunden
        /// </summary>
        [JsonProperty("urlaubskontoBerechnungInStunden")]
        public bool? UrlaubskontoBerechnungInStunden { get; set; }

        /// <summary>
        /// Urlaubskontostand bezogen auf das Datum der Saldoliste
        /// </summary>
        [JsonProperty("urlaubskontostand")]
        public double? Urlaubskontostand { get; set; }

        /// <summary>
        /// Jahresurlaub bezogen auf das Jahr des Datums der Saldoliste
        /// </summary>
        [JsonProperty("jahresurlaub")]
        public double? Jahresurlaub { get; set; }

        /// <summary>
        /// Resturlaub aus dem Vorjahr bezogen auf das Jahr des Datums der Saldoliste
        /// </summary>
        [JsonProperty("resturlaubVorjahr")]
        public double? ResturlaubVorjahr { get; set; }

        /// <summary>
        /// gebuchter Urlaubssaldo bezogen auf das Jahr des Datums der Saldoliste
        /// </summary>
        [JsonProperty("urlaubGebucht")]
        public double? UrlaubGebucht { get; set; }

        /// <summary>
        /// geplanter Urlaubssaldo bezogen auf das Jahr des Datums der Saldoliste
        /// </summary>
        [JsonProperty("urlaubGeplant")]
        public double? UrlaubGeplant { get; set; }
    }
}
