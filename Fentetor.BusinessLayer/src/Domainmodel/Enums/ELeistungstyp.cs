/*
 * Classifies a service as paid or unpaid, productive or unproductive, or as a pause, with 0
 * meaning undefined.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum ELeistungstyp
    {
        Undefiniert = 0,
        ProduktivBezahlt = 1,
        UnproduktivBezahlt = 2,
        Pause = 3,
        ProduktivUnbezahlt = 4,
        UnproduktivUnbezahlt = 5
    }
}
