namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;

    /// <summary>Fehlzeit.</summary>
    public class Fehlzeit : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        public int Id { get; set; }

        /// <summary>Gets or sets die Bezeichnung der Fehlzeit.</summary>
        public string Bezeichnung { get; set; }

        /// <summary>Gets or sets die Signalfarbe der Fehlzeit.</summary>
        public string Farbe { get; set; }
    }
}
