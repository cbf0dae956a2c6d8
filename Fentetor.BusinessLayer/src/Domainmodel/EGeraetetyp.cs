/*
 * Enumerates device or client kinds; their values are implicit positions from 0, so inserting or
 * reordering members shifts them.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum EGeraetetyp
    {
        FentetorHandy,
        IPhoneApp,
        WebApp,
        SynchroManager,
        DataTransferInet,
        Evo,
        VisualFentetor,
        FentetorApp2,
        FentetorForm,
        Dso,
        FentetorRaport1,
        FentetorRaport2,
    }
}
