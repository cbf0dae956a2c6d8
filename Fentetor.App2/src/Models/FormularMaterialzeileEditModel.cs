using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fentetor.Utils;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Einzelne Materialposition im Formular, zum Editieren.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class FormularMaterialzeileEditModel: FormularTabellenzeileEditModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the material buchung identifier in DB! ACHTUNG CRM-2, SPART EINIGE BYTES IMM Datenbank.
        /// </summary>
        /// <value>
        /// The material buchung identifier.
        /// </value>
        public Guid? MaterialBuchungId { get; set; }

        /// <summary>
        /// Gets or sets the position nr.
        /// </summary>
        /// <value>
        /// The position nr.
        /// </value>
        public int PosNr { get; set; }

        /// <summary>
        /// Gets or sets the menge.
        /// </summary>
        /// <value>
        /// The menge.
        /// </value>
        public decimal? Menge { get; set; }

        /// <summary>
        /// Gets or sets the mengeneinheit.
        /// </summary>
        /// <value>
        /// The mengeneinheit.
        /// </value>
        public string Mengeneinheit { get; set; }

        /// <summary>
        /// Gets or sets the verkaufspreis.
        /// </summary>
        /// <value>
        /// The verkaufspreis.
        /// </value>
        public decimal? Verkaufspreis { get; set; }

        /// <summary>
        /// Gets or sets the materialbezeichnung.
        /// </summary>
        /// <value>
        /// The materialbezeichnung.
        /// </value>
        public string Materialbezeichnung { get; set; }

        /// <summary>
        /// Gets or sets the materialbeschreibung.
        /// </summary>
        /// <value>
        /// The materialbeschreibung.
        /// </value>
        public string Materialbeschreibung { get; set; }

        /// <summary>
        /// Gets or sets the artikelnummer.
        /// </summary>
        /// <value>
        /// The artikelnummer.
        /// </value>
        public string Artikelnummer { get; set; }

        /// <summary>
        /// Gets or sets the text1.
        /// </summary>
        /// <value>
        /// The text1.
        /// </value>
        public string Text1 { get; set; }
        /// <summary>
        /// Gets or sets the text2.
        /// </summary>
        /// <value>
        /// The text2.
        /// </value>
        public string Text2 { get; set; }
        /// <summary>
        /// Gets or sets the text3.
        /// </summary>
        /// <value>
        /// The text3.
        /// </value>
        public string Text3 { get; set; }
        /// <summary>
        /// Gets or sets the text4.
        /// </summary>
        /// <value>
        /// The text4.
        /// </value>
        public string Text4 { get; set; }
        /// <summary>
        /// Gets or sets the text5.
        /// </summary>
        /// <value>
        /// The text5.
        /// </value>
        public string Text5 { get; set; }

        /// <summary>
        /// Gets or sets the zahl1.
        /// </summary>
        /// <value>
        /// The zahl1.
        /// </value>
        public decimal? Zahl1 { get; set; }
        /// <summary>
        /// Gets or sets the zahl2.
        /// </summary>
        /// <value>
        /// The zahl2.
        /// </value>
        public decimal? Zahl2 { get; set; }
        /// <summary>
        /// Gets or sets the zahl3.
        /// </summary>
        /// <value>
        /// The zahl3.
        /// </value>
        public decimal? Zahl3 { get; set; }

        /// <summary>
        /// Gets or sets the check1.
        /// </summary>
        /// <value>
        /// The check1.
        /// </value>
        public string Check1 { get; set; }
        /// <summary>
        /// Gets or sets the check2.
        /// </summary>
        /// <value>
        /// The check2.
        /// </value>
        public string Check2 { get; set; }

        /// <summary>
        /// Gets or sets the rabatt in prozent.
        /// </summary>
        /// <value>
        /// The rabatt in prozent.
        /// </value>
        public decimal? RabattInProzent { get; set; } 

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularMaterialzeileEditModel"/> class.
        /// </summary>
        public FormularMaterialzeileEditModel()
        {
            // A new row starts unchanged. Only a later OnPropertyChanged call from the base class
            // sets IsChanged. The property setters here are plain auto-properties and never raise
            // it.
            IsChanged = false;
        }

        /// <summary>
        /// Used for logging and debugging. It includes only the main fields, with no Text, Zahl or
        /// Check values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PosNr {0}, Menge {1}, Einheit {2}, Verkaufspreis {3}, Materialbez. {4}, Artikelnr. {5} Rabatt. {6}", PosNr, Menge, Mengeneinheit, Verkaufspreis, Materialbezeichnung, Artikelnummer, RabattInProzent);
        }
    }
}
