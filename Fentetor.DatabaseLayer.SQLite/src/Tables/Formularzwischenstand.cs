namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using System;
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Formularzwischenstand
    /// </summary>
    public class Formularzwischenstand : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>Gets or sets the AuftragsId.</summary>
        public int? AuftragsId { get; set; }

        /// <summary>Gets or sets the HandauftragsId.</summary>
        public Guid? HandauftragsId { get; set; }

        /// <summary>Gets or sets the Name des Auftrages.</summary>
        [NotNull]
        public string Auftragsbezeichnung { get; set; }

        /// <summary>Gets or sets the Name des Formulars.</summary>
        [NotNull]
        public string Formularname { get; set; }

        /// <summary>Gets or sets the Titel des Formulars.</summary>
        [NotNull]
        public string Formulartitel { get; set; }

        /// <summary>Gets or sets der Zeitstempel der letzten Bearbeitung.</summary>
        [NotNull]
        public long ZeitstempelInstant { get; set; }

        /// <summary>
        ///     Gets or sets die Id der Zeitzone (kann unterscheiden, wenn bei letzter
        ///     Bearbeitung das Smartphone einem anderen Zeitzone als jetzt zugeordnet ist)
        ///     zu theZeitstempel.
        /// </summary>
        [NotNull]
        public string ZeitstempelTimeZoneId { get; set; }

        /// <summary>Gets or sets die eingegebenen Inhalte als serialisierte List&lt;KeyValuePair&lt;String, Object&gt;&gt;, um nur eine einzige Spalte verwenden zu müssen.</summary>
        [NotNull]
        public string Eingabedaten { get; set; }
    }
}
