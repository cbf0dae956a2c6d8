/*
 * Gives the signed number of days, from -3 to 3, to add to right to reach the weekday left.
 */
namespace Fentetor.Utils.Extensions
{
    using System;

    public static class DayOfWeekExtensions
    {
        public static int ShortestDistanceTo(this DayOfWeek left, DayOfWeek right)
        {
            var diff = (int)left - (int)right;
            if (diff is >= -3 and <= 3)
            {
                return diff;
            }

            // Outside ±3, going round the other side of the week is shorter: left Sunday and right
            // Saturday give diff -6 and all 1, so 1 is returned.
            var all = 7 - (Math.Abs(diff) % 7);
            if (diff <= 0)
            {
                return all;
            }

            return -all;
        }
    }
}
