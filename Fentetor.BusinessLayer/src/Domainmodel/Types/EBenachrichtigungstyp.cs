/*
 * Five notification kinds valued 0 to 4; OhneAktion is 0 and therefore the default.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum EBenachrichtigungstyp
    {
        OhneAktion,
        UrlaubsantragGenehmigen,
        UrlaubsantragGeaendert,
        ZeitenFreigeben,
        ZeitenPruefen,
    }
}
