/*
 * Represents the day on which a month is taken to begin, from 1 to 28, and maps calendar dates to
 * the month they belong to under that start day. Day 1 yields ordinary calendar months. Any later
 * day yields rotated months, which begin in one calendar month and run into the next. Instances
 * compare and hash by Day alone.
 */
using System;

using NodaTime;

namespace Fentetor.Utils.Intervals
{
    /// <summary>
    /// Stellt den Beginn eines Monats dar.
    /// </summary>
    public sealed class FirstDayOfMonth : IEquatable<FirstDayOfMonth>
    {
        public static readonly FirstDayOfMonth First = new FirstDayOfMonth(1);

        public FirstDayOfMonth(int day)
        {
            // The upper bound of 28 lets ToLocalDate build a valid date in any month, including
            // February.
            Day = Check.InRange(day, 1, 28, "day");
        }

        public int Day { get; }

        public NodaTime.LocalDate ToLocalDate(int year, int month)
        {
            return new NodaTime.LocalDate(year, month, Day);
        }

        public IMonth GetMonth(DateTime datum)
        {
            if (Day == 1)
            {
                return new RegularMonth(datum.Month, datum.Year);
            }
            else
            {
                // Example with Day 15: 10 January 2020 is before the 15th, so the month is
                // labelled December 2019, while 20 January 2020 gives January 2020.
                return new RotatedMonth(this, IsBefore(datum) ? datum.AddMonths(-1).Month : datum.Month, IsBefore(datum) ? datum.AddMonths(-1).Year : datum.Year);
            }
        }

        public bool IsFirst()
        {
            return Day == 1;
        }

        private bool IsBefore(DateTime datum)
        {
            return datum.Day < Day;
        }

        #region Equality
        public bool Equals(FirstDayOfMonth other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Day == other.Day;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as FirstDayOfMonth;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            return Day;
        }

        /// <summary>
        /// object.Equals handles null on either side before calling the overridden Equals, so two
        /// nulls compare equal.
        /// </summary>
        public static bool operator ==(FirstDayOfMonth left, FirstDayOfMonth right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(FirstDayOfMonth left, FirstDayOfMonth right)
        {
            return !object.Equals(left, right);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("Monatsbeginn am {0}.", Day);
        }
    }
}
