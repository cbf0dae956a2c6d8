namespace Fentetor.Apps.Common.Models
{
    /// <summary>
    /// Gibt an, wodurch das Ereignis ausgelöst wurde.
    /// </summary>
    public enum EGrund
    {
        /// <summary>
        /// Values are numbered in declaration order, so inserting one shifts every later value.
        /// </summary>
        Appstart,
        Appresume,
        Manuell,
        Zeitbuchung,
        Feierabendbuchung,
        Medien,
        Urlaubsantrag,
        Formular,
        Fehler
    }
}
