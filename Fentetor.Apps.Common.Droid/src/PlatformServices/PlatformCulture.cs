namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    /// <summary>
    /// A platform culture name such as "de-DE" split into its language and locale codes.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            PlatformString = platformCultureString.Replace("_", "-");
            var trennung = PlatformString.IndexOf('-');
            LanguageCode = trennung > 0 ? PlatformString.Substring(0, trennung) : PlatformString;
            LocaleCode = trennung > 0 ? PlatformString.Substring(trennung + 1) : "";
        }

        public string PlatformString { get; }

        public string LanguageCode { get; }

        public string LocaleCode { get; }
    }
}
