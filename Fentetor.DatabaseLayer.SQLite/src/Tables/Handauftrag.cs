namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    
    /// <summary>
    ///     Handauftrag.
    /// </summary>
    internal class Handauftrag : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets die UUID des Handauftrags.
        /// </summary>
        public string Uuid { get; set; }

        /// <summary>
        ///     Gets or sets die Id des zugeordneten Hauptordners.
        /// </summary>
        public int VaterId { get; set; }

        /// <summary>
        ///     Gets or sets den den Bezeichnung des Handauftrag.
        /// </summary>
        public string Bezeichnung { get; set; }

        /// <summary>
        ///     Gets or sets den Handauftragsstatus.
        /// </summary>
        public Handauftragsstatus Handauftragsstatus { get; set; }

        /// <summary>
        ///     Gets or sets ob der Handauftrag übertragen wurde.
        /// </summary>
        public bool IstUebertragen { get; set; }
    }
}
