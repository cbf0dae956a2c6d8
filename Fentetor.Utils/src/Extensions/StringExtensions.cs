using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
	public static class StringExtensions {
        /// <summary>
        ///     Truncates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="maxLength">Length of the maximum.</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string Truncate(this string value, int maxLength) {
            // Null and empty strings are returned as they are. A negative maxLength makes
            // Substring throw on any non-empty string.
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        ///     Removes start and end whitespaces from a substring while specifying the start and the end of the substring inside
        ///     the string.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">s</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     start
        ///     or
        ///     length
        /// </exception>
        public static string Trim(this string s, int start, int length) {
            // The range from start to start + length - 1 must lie inside the string, otherwise it
            // throws.
            Check.NotNull(s, nameof(s));

            // At what character to start
            if (start < 0) { throw new ArgumentOutOfRangeException(nameof(start)); }

            // A length of zero passes this check and then returns an empty string.
            if (length < 0) { throw new ArgumentOutOfRangeException(nameof(length)); }

            // Determine where the substring ends
            var end = start + length - 1;

            // The end index is inclusive, so length 3 from start 2 covers indexes 2 to 4.
            if (end >= s.Length) { throw new ArgumentOutOfRangeException(nameof(length)); }


            // Trim startings
            while (start < end && char.IsWhiteSpace(s[start])) { start++; }

            // After trimming, the end can fall below the start, which gives an empty result for an
            // all-whitespace range.
            while (end >= start && char.IsWhiteSpace(s[end])) { end--; }

            // The inclusive end is turned into a length, so start 2 and end 4 take 3 characters.
            return s.Substring(start, end - start + 1);
        }

        /// <summary>Checks a string to be non-empty and non-whitespace only and returns a maybe type.</summary>
        /// <param name="s">The value.</param>
        public static Maybe<string> EnsureNonEmpty(this string s) => s.Ensure(x => !string.IsNullOrWhiteSpace(x));

        /// <summary>
        ///     Forms the plural of a noun based on its ending.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns>The plural form of the word.</returns>
        public static string Pluralize(this string word) {
            // The rules are applied in order, and the first match wins. A word ending in "e"
            // always gets "n" here, so the later "e", "ie" and "ine" branches never see such
            // words.
            Check.NotNull(word, nameof(word));

            // A word ending in "e" adds "n" and the other endings of this group add "en", so
            // "Aktion" becomes "Aktionen" and "Ablage" becomes "Ablagen".
            if (word.EndsWith("e") || word.EndsWith(
                    "al",
                    "är",
                    "an",
                    "ar",
                    "at",
                    "ell",
                    "ekt",
                    "et",
                    "ett",
                    "eur",
                    "ier",
                    "in",
                    "ion",
                    "iv",
                    "il",
                    "ix",
                    "ling",
                    "ment",
                    "nis",
                    "onym",
                    "or",
                    "on",
                    "sal",
                    "ut"))
                return word.EndsWith("e") ? word + "n" : word + "en";

            // Words ending in "el", "er" or "en" stay the same in the plural, so "Fehler" stays
            // "Fehler".
            if (word.EndsWith("el", "er", "en")) return word;

            // A word ending in a vowel other than "e" adds "s", so "Auto" becomes "Autos".
            if (word.EndsWith(
                    "a",
                    "e",
                    "i",
                    "o",
                    "u"))
                return word + "s";

            // Every ending in this list ends in "e", so the first rule already catches these
            // words.
            if (word.EndsWith(
                "loge",
                "ade",
                "age",
                "euse",
                "elle",
                "ie",
                "ine",
                "isse",
                "ive",
                "ose")) {
                return word + "n";
            }

            // All other words add "e", so "Tag" becomes "Tage".
            return word + "e";
        }

        /// <summary>
        /// Returns true if the value ends with any of the suffixes. The comparison follows
        /// string.EndsWith(string), which is culture-sensitive.
        /// </summary>
        public static bool EndsWith(this string value, params string[] suffixes) =>
            suffixes.Any(value.EndsWith);

        /// <summary>This function can be used to turn e.g. "error" into "error" if count is 1; otherwise into "errors".</summary>
        /// <param name="singular">The singular spelling, if count is 1.</param>
        /// <param name="plural">The plural spelling.</param>
        /// <param name="count">The number of instances.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            string plural,
            uint count) =>
            singular.Quantify(plural, count == 1);

        /// <summary>This function can be used to turn e.g. "error" into "error" if count is 1; otherwise into "errors".</summary>
        /// <param name="singular">The singular spelling, if count is 1.</param>
        /// <param name="plural">The plural spelling.</param>
        /// <param name="count">The number of instances.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            string plural,
            int count) =>
            singular.Quantify(plural, count == 1);

        /// <summary>Returns the singular or the plural spelling, depending on <paramref name="isSingular" />.</summary>
        /// <param name="singular">The singular spelling.</param>
        /// <param name="plural">The plural spelling.</param>
        /// <param name="isSingular">Whether the singular or plural spelling should be used.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            string plural,
            bool isSingular) =>
            isSingular ? singular : plural;

        /// <summary>Returns the singular if count is 1; otherwise its plural formed by <see cref="Pluralize" />.</summary>
        /// <param name="singular">The singular spelling, if count is 1.</param>
        /// <param name="count">The number of instances.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            uint count) =>
            singular.Quantify(singular.Pluralize(), count == 1);

        /// <summary>Returns the singular if count is 1; otherwise its plural formed by <see cref="Pluralize" />.</summary>
        /// <param name="singular">The singular spelling, if count is 1.</param>
        /// <param name="count">The number of instances.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            int count) =>
            singular.Quantify(singular.Pluralize(), count == 1);

        /// <summary>Returns the singular or its plural formed by <see cref="Pluralize" />, depending on <paramref name="isSingular" />.</summary>
        /// <param name="singular">The singular spelling.</param>
        /// <param name="isSingular">Whether the singular or plural spelling should be used.</param>
        /// <returns>The suitable word.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Quantify(
            this string singular,
            bool isSingular) =>
            singular.Quantify(singular.Pluralize(), isSingular);
    }
}
