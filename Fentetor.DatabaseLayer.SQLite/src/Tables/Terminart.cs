namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;

    /// <summary>Terminart (SELECT * FROM ref = Statuscode WHERE objekt = 'DIGIK_TERMINART'.</summary>
    public class Terminart : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        public int Id { get; set; }

        /// <summary>Gets or sets die Bezeichnung.</summary>
        public string Bezeichnung { get; set; }

        /// <summary>Gets or sets der FarbeHex.</summary>
        public string FarbeHex { get; set; }

        /// <summary>Gets or sets a value indicating whether gets or sets der Auslastungsrelevant.</summary>
        public bool Auslastungsrelevant { get; set; }

        /// <summary>Gets or sets das Status.</summary>
        public int StatusId { get; set; }
    }
}
