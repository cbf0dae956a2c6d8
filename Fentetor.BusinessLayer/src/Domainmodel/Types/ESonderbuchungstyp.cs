/*
 * Fourteen special booking kinds with explicit values 1 to 14; none is 0, so a default-initialized
 * value names no member, and new entries need an unused number.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum ESonderbuchungstyp
    {
        PausenStorno = 1,
        Audio = 2,
        Spesen = 3,
        Uebernachtung = 4,
        GefahreneKilometer = 5,
        Image = 6,
        Materialentnahme = 7,
        Wetter = 8,
        Notiz = 9,
        Logo = 10,
        SoftwareUpdate = 11,
        VariablerZuschlag = 12,
        Alarm = 13,
        Rapportdaten = 14
    }
}
