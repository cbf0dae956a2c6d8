namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;

    /// <summary>Ein Textbaustein</summary>
    public class Textbaustein : IEntity<int>
    {
        /// <summary>Gets or sets the Id.</summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>Gets or sets den Text.</summary>
        public string Text { get; set; }
    }
}
