/*
 * Kinds of Verpflegungsmehraufwand numbered from 1, so the default 0 matches no member.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum EVerpflegungsmehraufwand
    {
        AusserHaus = 1,
        Betriebsstaette = 2,
        MitarbeitereingabeBetriebsstaette = 3,
        MitarbeitereingabeAusserHaus = 4,
    }
}
