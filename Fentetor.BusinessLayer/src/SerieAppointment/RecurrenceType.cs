namespace Fentetor.BusinessLayer.SerieAppointment
{
    /// <summary>
    /// Enumeration for recurrence types.
    /// </summary>
    public enum RecurrenceType
    {
        /// <summary>
        /// The recurrence type is unknown.
        /// </summary>
        Unknown = 1,
        /// <summary>
        /// Regular appointments
        /// </summary>
        Regular = 0,
        /// <summary>
        /// Daily appointmets
        /// </summary>
        Daily = 1,
        /// <summary>
        /// Weekly appointments
        /// </summary>
        Weekly = 2,
        /// <summary>
        /// Monthly appointments
        /// </summary>
        Monthly = 4,
        /// <summary>
        /// Yearly appointments
        /// </summary>
        Yearly = 5,
    }
}
