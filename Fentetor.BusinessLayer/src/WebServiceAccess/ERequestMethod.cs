/*
 * HTTP verbs plus SYNC, valued 0 to 4, with POST as the default.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess
{
    public enum ERequestMethod
    {
        POST,
        GET,
        PUT,
        DELETE,
        SYNC
    }
}
