/*
 * Employment state of an employee: active, dormant or departed, numbered 0 to 2.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum EMitarbeiterstatus
    {
        Aktiv = 0,
        Ruhend = 1,
        Ausgeschieden = 2,
    }
}
