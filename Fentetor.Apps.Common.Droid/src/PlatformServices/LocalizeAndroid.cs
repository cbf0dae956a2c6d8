/*
 * Maps the Android default locale to a .NET CultureInfo and applies a chosen culture to the
 * current thread. The locale string is turned into a .NET tag, and a few Android codes are
 * renamed. A culture that .NET cannot create falls back first to the language code from
 * PlatformCulture, then to en.
 */
using Fentetor.Apps.Common.Interfaces;
using System;
using System.Globalization;
using System.Threading;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class LocalizeAndroid : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            var netLanguage = "en";
            var androidLocale = Java.Util.Locale.Default;
            // Underscores become hyphens, so en_US becomes en-US; the initial en value is always
            // replaced.
            netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));

            CultureInfo ci = null;
            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    ci = new CultureInfo(ToDotnetFallbackLanguage(new PlatformCulture(netLanguage)));
                }
                catch (CultureNotFoundException)
                {
                    ci = new CultureInfo("en");
                }
            }

            return ci;
        }

        public void SetLocale(CultureInfo ci)
        {
            // Only the calling thread is changed, and both the formatting culture and the resource
            // lookup culture follow ci.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            string netLanguage = androidLanguage;
            switch (androidLanguage)
            {
                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms";
                    break;
                case "in-ID":
                    netLanguage = "id-ID";
                    break;
                case "gsw-CH":
                    netLanguage = "de-CH";
                    break;
            }
            return netLanguage;
        }

        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            string netLanguage = platCulture.LanguageCode;
            // A bare gsw language code maps to de-CH, matching the gsw-CH case above.
            if (platCulture.LanguageCode == "gsw")
                netLanguage = "de-CH";
            return netLanguage;
        }
    }
}
