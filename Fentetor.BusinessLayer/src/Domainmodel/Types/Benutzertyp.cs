/*
 * Six user kinds with explicit values 1 to 6, so the default 0 matches no member.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum Benutzertyp
    {
        AdministratorDsoCapax = 1,
        BenutzerDso = 2,
        BenutzerCapax = 3,
        BenutzerDsoCapax = 4,
        SupportDsoCapax = 5,
        System = 6
    }
}
