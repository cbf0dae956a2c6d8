/*
 * Kinds of special booking numbered 1 to 13, so the default value 0 matches no member.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public enum Sonderbuchungstyp
    {
        Pausenstorno = 1,
        Audio = 2,
        Spesen = 3,
        Uebernachtung = 4,
        GefahreneKilometer = 5,
        Image = 6,
        Materialentnahme = 7,
        Wetter = 8,
        Notiz = 9,
        Logo = 10,
        Softwareupdate = 11,
        VariablerZuschlag = 12,
        Alarm = 13
    }
}
