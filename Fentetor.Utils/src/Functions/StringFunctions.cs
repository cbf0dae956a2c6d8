/*
 * Masks credentials in SQL Server connection strings and parses hour-and-minute text into a
 * NodaTime duration.
 */
namespace Fentetor.Utils.Functions
{
    using System;
    using System.Text.RegularExpressions;
    using global::Fentetor.Utils.Containers;

    public static class StringFunctions
    {
        /// <summary>
        /// The lookbehind keeps the key and replaces only its value, either a quoted string or
        /// everything up to the next semicolon; matching is case-sensitive, so only the exact
        /// spellings Password and User ID are masked.
        /// </summary>
        private static readonly Regex SqlConnectionStringRedacter =
            new Regex("(?<=(Password|User ID)=)((\"[^\"]+\")|[^;]+)", RegexOptions.Multiline);
        private static readonly string RedactedString = new string('*', 10);

        public static string RedactSqlServerConnectionString(
            this string sqlServerConnectionString)
        {
            Check.NotNull(sqlServerConnectionString);
            return SqlConnectionStringRedacter.Replace(sqlServerConnectionString, RedactedString);
        }

        public static Maybe<NodaTime.Duration> ParseDuration(string text, bool echtzeitminuten)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Maybe.None();
            }

            // The pattern is not anchored, so the first hours-separator-digits match anywhere in
            // the text is used, and digits after the second one are ignored.
            var reg = new Regex("(-?)(\\d+)[,:.](\\d\\d?)");
            var match = reg.Match(text);

            if (!match.Success)
            {
                return Maybe.None();
            }

            var factor = match.Groups[1].Value == "-" ? -1 : 1;
            var hour = int.Parse(match.Groups[2].Value);
            // A single digit after the separator counts as tenths in hundredths mode: "1,5" gives 1 h 30 min.
            var minute = int.Parse(echtzeitminuten ? match.Groups[3].Value : match.Groups[3].Value.PadRight(2, '0'));

            // In hundredths mode, 75 becomes 75 × 3 / 5 = 45 minutes; in minute mode the digits
            // are taken as they are, so "1:90" yields 2 h 30 min.
            var m = echtzeitminuten
                ? minute
                : (int)Math.Round(minute * 3d / 5d);

            // The sign applies to the whole duration, so "-1:30" gives minus 90 minutes.
            return Maybe.Some(factor * (NodaTime.Duration.FromHours(hour) + NodaTime.Duration.FromMinutes(m)));
        }
    }
}
