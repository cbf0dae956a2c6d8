/*
 * Queue entry pairing a reason fixed at construction with a settable started flag.
 */
namespace Fentetor.Apps.Common.Models
{
    public class DatenuebertragungQueueItem
    {
        public DatenuebertragungQueueItem(EGrund grund)
        {
            Grund = grund;
        }

        public bool Gestartet { get; set; }
        public EGrund Grund { get; }
    }
}
