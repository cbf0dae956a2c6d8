using System;
using System.Globalization;

using Fentetor.Utils.Containers;

using Sprache;

using static Fentetor.Utils.Extensions.ObjectExtensions;

namespace Fentetor.Utils.Parser
{
    public sealed class NumericParser
    {
        public static Maybe<decimal> ParseSimpleDecimal(string input)
        {
            // Surrounding whitespace is ignored. TryParse must also fail when the grammar matches
            // only a prefix for the result to be None; otherwise the trailing text is dropped.
            return
                DecimalParser.End()
                .TryParse(input.Trim())
                .Ensure(p => p.WasSuccessful && input.IndexOfAny("0123456789".ToCharArray()) >= 0)
                .Select(p => p.Value);
        }


        /// <summary>
        /// Parses a simple decimal number, using a fixed en-us language format.
        /// 
        /// Valid examples are:
        /// 123         = 123
        /// -123        = -123
        /// 123.456     = 123.456
        /// 123,456     = 123.456
        /// 
        /// Watch out! Not Supported is:
        /// 1234567890123456789012345678901234567890 (more than 28-29 significant digits -> please use BigIntegers in this case!)
        /// @)&$\§      (garbage)
        /// +123.456    (curious plus sign)
        /// 
        /// Known weirdnesses (due to the underlying Parser-combinator library):
        /// 123. = 123 (a trailing dot is swallowed)
        /// 1.    = 1  (a trailing dot on an otherwise valid number)
        /// </summary>
        public static Parser<decimal> DecimalParser =
            from sign in Parse.Char('-').Optional()
            from beforeSep in Parse.Text(Parse.Digit.Many())
            from sep in Parse.Chars(".,").Optional()
            from afterSep in Parse.Text(Parse.Digit.Many())
            let integer = beforeSep.Length == 0 ? 0m : decimal.Parse(beforeSep, CultureInfo.InvariantCulture)
            let signFactor = (sign.IsDefined ? -1 : 1)
            let fractional = afterSep.Length == 0 ? 0m : decimal.Parse("0." + afterSep, CultureInfo.InvariantCulture)
            select signFactor * (integer + fractional);
    }
}
