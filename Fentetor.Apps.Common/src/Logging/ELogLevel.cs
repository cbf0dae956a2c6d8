/*
 * Log levels ordered from Off through Error up to All, with values 0 to 6.
 */
namespace Fentetor.Apps.Common.Logging
{
    public enum ELogLevel
    {
        Off, Error, Warn, Info, Debug, Trace, All
    }
}
