using System;
using Fentetor.App2.Resources;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Gui-Item für Item-Detailansicht.
    /// </summary>
    public class FormularMaterialGuiItem
    {

        /// <summary>
        /// Langtext für mehrzeilige Anzeige.
        /// </summary>
        /// <value>
        /// The langtext.
        /// </value>
        public string Langtext { get; set; } = AppResources.MaterialKeineDetails;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularMaterialGuiItem"/> class.
        /// </summary>
        /// <param name="posNr">The position nr.</param>
        /// <param name="menge">The menge.</param>
        /// <param name="preis">The preis.</param>
        /// <param name="nummer">The nummer.</param>
        /// <param name="bezeichnung">The bezeichnung.</param>
        /// <param name="beschreibung">The beschreibung.</param>
        /// <param name="einheit">The einheit.</param>
        /// <param name="rabattInProzent">The rabatt (%).</param>
        public FormularMaterialGuiItem(int posNr, decimal? menge, decimal? preis, string nummer, string bezeichnung, string beschreibung, string einheit, decimal? rabattInProzent)
        {
            PosNr = posNr;
            Menge = menge;
            Preis = preis;
            Bezeichnung = bezeichnung;
            Beschreibung = beschreibung;
            Nummer = nummer;
            Einheit = einheit;

            RabattInProzent = rabattInProzent;

            // Langtext order of preference is "Nummer Beschreibung", then Nummer alone, then
            // Beschreibung alone. If both are empty, the resource default from the initializer is
            // kept. Example: "4711" and "Kabel" give "4711 Kabel".
            if (!string.IsNullOrEmpty(Nummer) && !string.IsNullOrEmpty(Beschreibung))
            {
                Langtext = Nummer + " " + Beschreibung;
                return;
            }

            if (!string.IsNullOrEmpty(Nummer))
            {
                Langtext = Nummer;
                return;
            }

                if (!string.IsNullOrEmpty(Beschreibung))
                {
                    Langtext = Beschreibung;
                }
        }

        /// <summary>
        /// Berechnet die Gesamtpreis aus Preis pro Einheit und Menge.
        /// </summary>
        /// <returns></returns>
        public double? GesamtPreisBerechnen()
        {
            // Stays null unless both Menge and Preis are present, so a missing quantity or price
            // gives a null total rather than zero.
            double? preisNachRabatt = null;

            if (Menge.HasValue)
            {
                if (Preis.HasValue)
                {
                    // 99,44 * 5 = 497,2 = 497,20
                    preisNachRabatt = (double)Math.Round(Menge.Value * Preis.Value, 2);
                }
            }
            
            // The discount is applied after rounding, so the result can have more than two
            // decimals. Example: 497.20 at 10% gives 447.48. A discount of zero or less is
            // ignored. A discount applied to a null base stays null.
            if (RabattInProzent.HasValue)
            {
                if (RabattInProzent.Value > 0)
                {
                    preisNachRabatt = preisNachRabatt * (double)(1 - (RabattInProzent.Value / 100));
                }
            }

            return preisNachRabatt;
        }

        /// <summary>
        /// Gets the gesamt preis.
        /// </summary>
        /// <value>
        /// The gesamt preis.
        /// </value>
        public double? GesamtPreis
        {
            // Recomputed on every read because it has no cache. The result is a double, while the
            // inputs are decimal.
            get { return GesamtPreisBerechnen(); }
        }

        /// <summary>
        /// Gets the einheit menge.
        /// </summary>
        /// <value>
        /// The einheit menge.
        /// </value>
        public string EinheitMenge
        {
            // A null Menge gives an empty string, so the result starts with a space, for example "
            // Stk".
            get { return Menge.ToString() + " " + Einheit; }
        }

        /// <summary>
        /// Gets the einheit.
        /// </summary>
        /// <value>
        /// The einheit.
        /// </value>
        public string Einheit { get; }

        /// <summary>
        /// Gets the rabatt in prozent.
        /// </summary>
        /// <value>
        /// The rabatt in prozent.
        /// </value>
        public decimal? RabattInProzent { get; }

        /// <summary>
        /// Gets the beschreibung.
        /// </summary>
        /// <value>
        /// The beschreibung.
        /// </value>
        public string Beschreibung { get; }

        /// <summary>
        /// Gets the nummer.
        /// </summary>
        /// <value>
        /// The nummer.
        /// </value>
        public string Nummer { get; }

        /// <summary>
        /// Gets the position nr.
        /// </summary>
        /// <value>
        /// The position nr.
        /// </value>
        public int PosNr { get; }

        /// <summary>
        /// Gets the menge.
        /// </summary>
        /// <value>
        /// The menge.
        /// </value>
        public decimal? Menge { get; }

        /// <summary>
        /// Gets the preis.
        /// </summary>
        /// <value>
        /// The preis.
        /// </value>
        public decimal? Preis { get; }

        /// <summary>
        /// Gets the bezeichnung.
        /// </summary>
        /// <value>
        /// The bezeichnung.
        /// </value>
        public string Bezeichnung { get; }
     
    }
}
