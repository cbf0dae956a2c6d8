using System.Text.RegularExpressions;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
    /// <summary>
    /// Wraps a regex match as a Maybe, so a failed match gives None rather than a Match whose
    /// Success is false.
    /// </summary>
    public static class RegexExtensions {
        /// <summary>Checks a input text against a regular expression and returns a <see cref="Match" /> optionally.</summary>
        /// <param name="regex">The regular expression.</param>
        /// <param name="input">The input.</param>
        /// <returns>A new <see cref="Maybe{Match}" /> instance containing <c>Some</c> if the regex yielded a match; <c>None</c> otherwise.</returns>
        public static Maybe<Match> MatchMaybe(this Regex regex, string input) {
            // A null input or regex is rejected here, before the regex runs.
            Check.NotNull(input, nameof(input));
            Check.NotNull(regex, nameof(regex));

            var match = regex.Match(input);
            return match.Success 
                ? Maybe.Some(match) 
                : Maybe.None();
        }
    }
}
