namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Leistung, die einem Auftrag zugeordnet werden kann.
    /// </summary>
    internal class Leistung : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the Bezeichnung.
        /// </summary>
        public string Bezeichnung { get; set; }

        /// <summary>
        ///     Gets or sets the IstMitarbeiterZugeordnet.
        /// </summary>
        public bool IstMitarbeiterZugeordnet { get; set; }

        /// <summary>
        ///     Gets or sets the IstStandardpause.
        /// </summary>
        public bool IstStandardpause { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets die Unterschriftsabnahmeanforderung.
        /// </summary>
        public bool IstUnterschriftsAbnahme { get; set; }
    
        /// <summary>
        ///     Gets or sets the Istfahrzeitrelevant.
        /// </summary>
        public bool IstFahrzeitRelevant { get; set; }
        
        /// <summary>
        ///     Gets or sets the Leistungstyp.
        /// </summary>
        public int LeistungstypId { get; set; }

        /// <summary>Gets or sets the VerpflegungsmehraufwandId.</summary>
        [NotNull]
        public int VerpflegungsmehraufwandId { get; set; }
        
        /// <summary>
        /// Liefert die Leistung als Zeichenkette
        /// </summary>
        /// <returns>Die Leistung</returns>
        public override string ToString()
        {
            // The text is built from several pieces joined together. The LeistungstypId piece
            // prints as "LeistungstypId , '5' ". VerpflegungsmehraufwandId is not included in the
            // output.
            return string.Format(
                    "Leistung(Id {0}, Bez. '{1}', ",
                    this.Id,
                    this.Bezeichnung)
                + string.Format(
                      "LeistungstypId , '{0}' ",
                        this.LeistungstypId)
                + string.Format(
                      "IstMitarbeiterZugeordnet {0}, ",
                      this.IstMitarbeiterZugeordnet)
                + string.Format(
                       "IstStandardpause {0}, ",
                       this.IstStandardpause)
                + string.Format(
                       "IstUnterschriftsAbnahme {0}, ",
                       this.IstUnterschriftsAbnahme)
                + string.Format(
                        "IstFahrzeitRelevant {0})",
                        this.IstFahrzeitRelevant);
        }
    }
}
