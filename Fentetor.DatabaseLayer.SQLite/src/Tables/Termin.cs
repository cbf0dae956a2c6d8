namespace Fentetor.DatabaseLayer.SQLite.Tables
{
    using System.Collections.Generic;
    using Fentetor.BusinessLayer.Domainmodel;
    using global::SQLite;
    using SQLiteNetExtensions.Attributes;

    /// <summary>
    ///     Ein Datensatz in einem Kalender, in dem Ort und
    ///     andere Merkmale zu einem vereinbarten, geplantem Termin hinterlegt sind.
    /// </summary>
    internal class Termin : IEntity<int>
    {
        /// <summary>
        ///     Gets or sets the Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets die AuftragsId.
        /// </summary>
        public int? AuftragsId { get; set; }

        /// <summary>
        ///     Gets or sets den VonUtc.
        /// </summary>
        public string VonUtc { get; set; }

        /// <summary>
        ///     Gets or sets den BisUtc.
        /// </summary>
        public string BisUtc { get; set; }

        /// <summary>
        ///     Gets or sets den Betreff.
        /// </summary>
        public string Betreff { get; set; }

        /// <summary>
        ///     Gets or sets die Beschreibung.
        /// </summary>
        public string Beschreibung { get; set; }

        /// <summary>
        ///     Gets or sets den Ort.
        /// </summary>
        public string Ort { get; set; }

        /// <summary>
        ///     Gets or sets den ErstellerNachname.
        /// </summary>
        public string ErstellerNachname { get; set; }

        /// <summary>
        ///     Gets or sets den ErstellerVorname.
        /// </summary>
        public string ErstellerVorname { get; set; }

        /// <summary>
        ///     Gets or sets den VerantwortlicherId.
        /// </summary>
        public int? VerantwortlicherId { get; set; }

        /// <summary>Gets or sets die Id des Wiederholungsintervalls.</summary>
        public int? WiederholungsintervallId { get; set; }

        /// <summary>Gets or sets die Frequenz oder Wiederholungsintervall.</summary>
        public int? Wiederholungsfrequenz { get; set; }

        /// <summary>Gets or sets das EndeDatum der Wiederholung.</summary>
        public string EndeDatum { get; set; }

        /// <summary>Gets or sets die Wiederholungsanzahl.</summary>
        public int? Wiederholungsanzahl { get; set; }

        /// <summary>Gets or sets den WochentagMontag.</summary>
        public bool? WochentagMontag { get; set; }

        /// <summary>Gets or sets den WochentagDienstag.</summary>
        public bool? WochentagDienstag { get; set; }

        /// <summary>Gets or sets den WochentagMittwoch.</summary>
        public bool? WochentagMittwoch { get; set; }

        /// <summary>Gets or sets den WochentagDonnerstag.</summary>
        public bool? WochentagDonnerstag { get; set; }

        /// <summary>Gets or sets den WochentagFreitag.</summary>
        public bool? WochentagFreitag { get; set; }

        /// <summary>Gets or sets den WochentagSamstag.</summary>
        public bool? WochentagSamstag { get; set; }

        /// <summary>Gets or sets den WochentagSonntag.</summary>
        public bool? WochentagSonntag { get; set; }

        /// <summary>Gets or sets den TagDesMonats.</summary>
        public int? TagDesMonats { get; set; }

        /// <summary>Gets or sets den TagDerWoche.</summary>
        public int? TagDerWoche { get; set; }

        /// <summary>Gets or sets den UnterDerWoche.</summary>
        public bool? UnterDerWoche { get; set; }

        /// <summary>Gets or sets a value indicating whether gets or sets den GanzerTag.</summary>
        public bool GanzerTag { get; set; }

        /// <summary>Gets or sets die TerminartId.</summary>
        public int TerminartId { get; set; }

        /// <summary>
        ///     Wird als Sortierschlüssel für die Tabelle 'Termin' verwendet. Er wird benötigt, um die hochzuladenden Bewegungsdaten zu finden.
        ///     Wird mit CURRENT_TIMESTAMP des Erzeugers vorbelegt und nachfolgend von Fentetor.Oase.Services.Transformerservice „getauscht“: Der von Transformerservice gelieferte Wert wird lokal übernommen.
        /// </summary>
        public string LastUpdateUtc { get; set; }

        /// <summary>Gets or sets den Zeitpunkt des letzten Abgleichs.</summary>
        public string Abgleichszeitpunkt { get; set; }

        /// <summary>
        ///     Gets or sets die Ressource.
        /// </summary>
        [ManyToMany(typeof(MitarbeiterTermin), CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public List<Mitarbeiter> Ressources { get; set; }

        /// <summary>
        /// Gets or sets die Tombstones eines Serientermins.
        /// </summary>
        [OneToMany]
        public List<TerminTombstone> Tombstones { get; set; }
    }
}
