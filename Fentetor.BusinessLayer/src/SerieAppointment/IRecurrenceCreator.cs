/*
 * Exposes a recurrence base and builds an IRecurrence on each call.
 */
using RecurrenceCalculator;

namespace Fentetor.BusinessLayer.SerieAppointment
{
    public interface IRecurrenceCreator
    {
        RecurrenceBase RecurrenceBase { get; }
        IRecurrence BuildRecurrence();
    }
}
