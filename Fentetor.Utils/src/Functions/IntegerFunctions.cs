/*
 * Rounds an integer up to a multiple of another integer.
 */
namespace Fentetor.Utils.Functions
{
    using System;

    public static class IntegerFunctions
    {
        public static int RoundUp(int num, int multiple)
        {
            if (multiple == 0)
            {
                return num;
            }

            var sign = multiple / Math.Abs(multiple);
            // With multiple 5, 7 becomes (7 + 4) / 5 * 5 = 10 and 10 stays 10; a multiple of 0
            // returns num unchanged.
            return ((num + multiple - sign) / multiple) * multiple;
        }
    }
}
