/*
 * Buckets a GPS distance as near, medium or far, with 3 for unknown.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Extensions
{
    public enum GpsEntfernung
    {
        Nah = 0,
        Mittel = 1,
        Fern = 2,
        Unbekannt = 3
    }
}
