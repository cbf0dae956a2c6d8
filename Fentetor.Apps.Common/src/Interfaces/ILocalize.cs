/*
 * Gets and sets the CultureInfo used for localisation.
 */
using System.Globalization;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo ();
        void SetLocale(CultureInfo ci);
    }
}
