namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;

    /// <summary>Der aktuelle Saldostand für Urlaub, Überstundenkonto und Monatssollzeit.</summary>
    public class Saldoliste : IEntity<int>
    {
        /// <summary>Gets or sets der transferierte Schlüsselkandidat des Mitarbeiters.</summary>
        public int Id { get; set; }

        /// <summary>Gets or sets die RessourceId.</summary>
        public int RessourceId { get; set; }

        /// <summary>Gets or sets the Zeitstempel.</summary>
        public string Zeitstempel { get; set; }

        /// <summary>Gets or sets the Ueberstundenkontostand.</summary>
        public int? Ueberstundenkontostand { get; set; }

        /// <summary>Gets or sets die zum Zeitstempel aktuell geleisteten Arbeitszeit in Minuten.</summary>
        public int ArbeitszeitAktuellerMonat { get; set; }

        /// <summary>Gets or sets die im Vormonat geleistete Arbeitszeit.</summary>
        public int ArbeitszeitVormonat { get; set; }

        /// <summary>Gets or sets die im Berichtsmonat zu leistende Arbeitsstunden.</summary>
        public double? Monatssollzeit { get; set; }

        /// <summary>Gets or sets a value indicating whether gibt true oder false zurück, je nachdem ob das Urlaubskonto in Tagen oder in Stunden berechnet wird.</summary>
        public bool? UrlaubskontoBerechnungInStunden { get; set; }

        /// <summary>Gets or sets die verbliebenen Urlaubstage.</summary>
        public double? Urlaubskontostand { get; set; }

        /// <summary>Gets or sets die Arbeitstage Jahresurlaub.</summary>
        public double? Jahresurlaub { get; set; }

        /// <summary>Gets or sets die Arbeitstage im letztem Jahresurlaub.</summary>
        public double? ResturlaubVorjahr { get; set; }

        /// <summary>Gets or sets die Urlaubstage bereits genehmigt.</summary>
        public double? UrlaubGebucht { get; set; }

        /// <summary>Gets or sets die geplanten Urlaubsantragstage.</summary>
        public double? UrlaubGeplant { get; set; }
    }
}
