/*
 * Three kinds of Abbau, valued 0 to 2 in declaration order.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum Abbautyp
    {
        Urlaub,
        Ueberstundenabbau,
        Zeitausgleich,
    }
}
