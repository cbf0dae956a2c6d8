/*
 * States a time booking can be in, with explicit values 0 to 6.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum EZeitbuchungStatus
    {
        // Order important (db)
        Neu = 0,
        Geloescht = 1,
        Offen = 2,
        Gebucht = 3,
        ServerDaten = 4,
        Urlaub = 5,
        Normal = 6
    }
}
