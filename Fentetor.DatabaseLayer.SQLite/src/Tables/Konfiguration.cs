namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>
    ///     Konfiguration.
    /// </summary>
    internal class Konfiguration : IKonfiguration
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the KeyId.
        /// </summary>
        public string KeyId { get; set; }

        /// <summary>
        ///     Gets or sets the Wert.
        /// </summary>
        public string Wert { get; set; }

        /// <summary>
        ///     Gets or sets the Typ.
        /// </summary>
        public ETyp Typ { get; set; }

        /// <summary>
        ///     Liefert die Konfiguration als Zeichenkette
        /// </summary>
        /// <returns>Die Konfiguration</returns>
        public override string ToString()
        {
            // The output includes Wert, so the stored configuration value appears in full wherever
            // this text is written.
            return string.Format("KeyId={0}, Wert={1}, Typ={2}", this.KeyId, this.Wert, this.Typ);
        }
    }
}
