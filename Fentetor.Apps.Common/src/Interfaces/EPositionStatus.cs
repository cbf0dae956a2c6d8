/*
 * The three statuses that IGeolocator.GetPositionActiveAsync returns for position access.
 */
namespace Fentetor.Apps.Common.Interfaces
{
    public enum EPositionStatus
    {
        KeineBerechtigung, KeinProvider, Aktiv
    }
}
