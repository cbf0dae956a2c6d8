namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;

    /// <summary>Eine Mengeneinheit (Materialstamm).</summary>
    public class Einheit : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        public int Id { get; set; }

        /// <summary>Gets or sets the Kuerzel.</summary>
        public string Kuerzel { get; set; }

        /// <summary>Gets or sets the StatusId.</summary>
        public int StatusId { get; set; }
    }
}
