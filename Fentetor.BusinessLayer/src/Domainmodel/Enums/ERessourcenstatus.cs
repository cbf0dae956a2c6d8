/*
 * State of a resource, with the same three members and values as the employee status.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum ERessourcenstatus
    {
        Aktiv = 0,
        Ruhend = 1,
        Ausgeschieden = 2,
    }
}
