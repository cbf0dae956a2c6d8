
namespace Fentetor.App2.Models
{
    /// <summary>
    /// Einzelne Materialposition im Formular.
    /// </summary>
    public class FormularMaterialzeileModel
    {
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
        /// Gets the mengeneinheit.
        /// </summary>
        /// <value>
        /// The mengeneinheit.
        /// </value>
        public string Mengeneinheit { get; }

        /// <summary>
        /// Gets the verkaufspreis.
        /// </summary>
        /// <value>
        /// The verkaufspreis.
        /// </value>
        public decimal? Verkaufspreis { get; }

        /// <summary>
        /// Gets the rabatt in prozent.
        /// </summary>
        /// <value>
        /// The rabatt in prozent.
        /// </value>
        public decimal? RabattInProzent { get; }

        /// <summary>
        /// Gets the text1.
        /// </summary>
        /// <value>
        /// The text1.
        /// </value>
        public string Text1 { get; }

        /// <summary>
        /// Gets the text2.
        /// </summary>
        /// <value>
        /// The text2.
        /// </value>
        public string Text2 { get; }

        /// <summary>
        /// Gets the text3.
        /// </summary>
        /// <value>
        /// The text3.
        /// </value>
        public string Text3 { get; }

        /// <summary>
        /// Gets the text4.
        /// </summary>
        /// <value>
        /// The text4.
        /// </value>
        public string Text4 { get; }

        /// <summary>
        /// Gets the text5.
        /// </summary>
        /// <value>
        /// The text5.
        /// </value>
        public string Text5 { get; }

        /// <summary>
        /// Gets the zahl1.
        /// </summary>
        /// <value>
        /// The zahl1.
        /// </value>
        public decimal? Zahl1 { get; }

        /// <summary>
        /// Gets the zahl2.
        /// </summary>
        /// <value>
        /// The zahl2.
        /// </value>
        public decimal? Zahl2 { get; }

        /// <summary>
        /// Gets the zahl3.
        /// </summary>
        /// <value>
        /// The zahl3.
        /// </value>
        public decimal? Zahl3 { get; }

        /// <summary>
        /// Gets the check1.
        /// </summary>
        /// <value>
        /// The check1.
        /// </value>
        public string Check1 { get; }

        /// <summary>
        /// Gets the check2.
        /// </summary>
        /// <value>
        /// The check2.
        /// </value>
        public string Check2 { get; }

        /// <summary>
        /// Gets the gesamtpreis.
        /// </summary>
        /// <value>
        /// The gesamtpreis.
        /// </value>
        public decimal? Gesamtpreis
        {
            get
            {
                // The total is computed as Menge * Verkaufspreis / 100 * (100 - Rabatt). Example:
                // 5 * 99.44 / 100 * (100 - 10) = 447.48. There is no rounding.
                const decimal hundert = 100;
                var preisJeProzent = Menge * Verkaufspreis / hundert;
                // Lifted decimal arithmetic: if Menge or Verkaufspreis is null,
                // the whole result is null. A row with no discount value gets
                // the undiscounted total.
                var prozentNachRabatt = hundert - (RabattInProzent ?? 0);
                var gesamtpreis = preisJeProzent*prozentNachRabatt;
                return gesamtpreis;
            }
        }

        /// <summary>
        /// Gets the material.
        /// </summary>
        /// <value>
        /// The material.
        /// </value>
        public FormularMaterialModel Material { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularMaterialzeileModel"/> class.
        /// </summary>
        /// <param name="posNr">The position nr.</param>
        /// <param name="menge">The menge.</param>
        /// <param name="mengeneinheit">The mengeneinheit.</param>
        /// <param name="verkaufspreis">The verkaufspreis.</param>
        /// <param name="rabattInProzent">The rabatt in prozent.</param>
        /// <param name="text1">The text1.</param>
        /// <param name="text2">The text2.</param>
        /// <param name="text3">The text3.</param>
        /// <param name="text4">The text4.</param>
        /// <param name="text5">The text5.</param>
        /// <param name="zahl1">The zahl1.</param>
        /// <param name="zahl2">The zahl2.</param>
        /// <param name="zahl3">The zahl3.</param>
        /// <param name="check1">The check1.</param>
        /// <param name="check2">The check2.</param>
        /// <param name="material">The material.</param>
        public FormularMaterialzeileModel(int posNr, decimal? menge, string mengeneinheit, decimal? verkaufspreis,
            decimal? rabattInProzent, string text1, string text2, string text3, string text4, string text5, decimal? zahl1, decimal? zahl2, decimal? zahl3,
            string check1, string check2, FormularMaterialModel material)
        {
            PosNr = posNr;
            Menge = menge;
            Mengeneinheit = mengeneinheit;
            Verkaufspreis = verkaufspreis;
            Material = material;
            
            Text1 = text1;
            Text2 = text2;
            Text3 = text3;
            Text4 = text4;
            Text5 = text5;

            Zahl1 = zahl1;
            Zahl2 = zahl2;
            Zahl3 = zahl3;

            Check1 = check1;
            Check2 = check2;

            RabattInProzent = rabattInProzent;
        }

        /// <summary>
        /// Includes the computed Gesamtpreis, so this string is null-tolerant and never throws for
        /// missing values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PosNr {0}; Menge {1}; Einheit {2}; Verkaufspreis {3}; Gesamtpreis {4}; RabattInProzent {5};Material {6}; Extra-Felder  {7}; {8}; {9}; {10}; {11};  {12}; {13}; {14};  {15}; {16};",
               PosNr, Menge, Mengeneinheit, Verkaufspreis, Gesamtpreis, RabattInProzent, Material, Text1, Text2, Text3, Text4, Text5, Zahl1, Zahl2, Zahl3, Check1, Check2);

        }
    }
}
