/*
 * Seven request states valued 0 to 6, with Erfasst as the default.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum EUrlaubsantragstatus
    {
        Erfasst,
        Gestellt,
        Genehmigt,
        Abgelehnt,
        Storniert,
        GenehmigtStorniert,
        Geloescht,
    }
}
