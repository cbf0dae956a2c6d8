namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum EZeitbuchungStatus
    {
        // Order important (db)
        Neu = 0,
        Geloescht = 1
    }
}
