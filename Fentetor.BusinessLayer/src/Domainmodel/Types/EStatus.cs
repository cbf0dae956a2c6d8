/*
 * Five statuses valued 1 to 5 explicitly; the default 0 names none of them.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum EStatus
    {
        Aktiv = 1,
        Inaktiv = 2,
        Geloescht = 3,
        Original = 4,
        Storno = 5,
    }
}
