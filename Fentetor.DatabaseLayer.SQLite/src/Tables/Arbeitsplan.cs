namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using System.Collections.Generic;

    /// <summary>
    ///     Arbeitsplan.
    /// </summary>
    internal class Arbeitsplan : IArbeitsplan
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the AuftragsId.
        /// </summary>
        public int AuftragsId { get; set; }

        /// <summary>
        ///     Gets or sets the LeistungsIds.
        /// </summary>
        public string LeistungsIds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only assigned services are displayed.
        /// </summary>
        public bool NurZugeordneteLeistungen { get; set; }
        
        /// <summary>
        /// Gets the leistung ids 
        /// </summary>
        /// <returns>Die Leistungs Ids</returns>
        public IEnumerable<int> GetLeistungsIds()
        {
            // LeistungsIds is read as a comma-separated list of integers, for example "3,7,12"
            // gives 3, 7, 12.
            var ids = new List<int>();
            // A null or empty LeistungsIds yields an empty list.
            if (string.IsNullOrEmpty(this.LeistungsIds))
            {
                return ids;
            }

            foreach (string id in this.LeistungsIds.Split(','))
            {
                // Spaces around a number are accepted by int.Parse, but any non-numeric entry
                // throws FormatException.
                ids.Add(int.Parse(id));
            }

            return ids;
        }
    }
}
