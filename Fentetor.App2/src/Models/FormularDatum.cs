using System;
using NodaTime;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Stellt die Datumsangabe dar.
    /// </summary>
    public class FormularDatum : IComparable
    {
        /// <summary>
        /// Gets the gregorianisches Jahr.
        /// </summary>
        /// <value>
        /// The jahr.
        /// </value>
        public int Jahr { get; }

        /// <summary>
        /// Gets Monat (von 1 bis 12).
        /// </summary>
        /// <value>
        /// The monat.
        /// </value>
        public int Monat { get; }

        /// <summary>
        /// Gets Tag im Monat.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        public int Tag { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularDatum"/> class.
        /// </summary>
        /// <param name="jahr">The jahr.</param>
        /// <param name="monat">The monat.</param>
        /// <param name="tag">The tag.</param>
        public FormularDatum(int jahr, int monat, int tag)
        {
            Jahr = jahr;
            Monat = monat;
            Tag = tag;
        }

        /// <summary>
        /// Vergleicht dieses FormularDatum mit einem anderen und gibt eine Aussage, ob dieses früher , gleich oder später ist.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for any other type, and other being null throws
            // NullReferenceException. There is no null ordering.
            var other = (FormularDatum)obj;
            // DateTime throws ArgumentOutOfRangeException for an invalid date such as 2021-02-30.
            // The comparison therefore also validates both dates; the constructor does not.
            var datum = new System.DateTime(Jahr, Monat, Tag);
            var anderesDatum = new System.DateTime(other.Jahr, other.Monat, other.Tag);

            return datum.CompareTo(anderesDatum);
        }
    }
}
