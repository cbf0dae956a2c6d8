/*
 * A two-value enum telling the app types App2 and Form apart.
 */
namespace Fentetor.Apps.Common.Helper
{
    public enum EAppType
    {
        App2,
        Form
    }
}
