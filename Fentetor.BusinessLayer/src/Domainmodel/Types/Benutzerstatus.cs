/*
 * Three user states valued 0 to 2, with Aktiv as the default.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum Benutzerstatus
    {
        Aktiv,
        Inaktiv,
        Geloescht,
    }
}
