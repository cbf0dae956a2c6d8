using System;

namespace Fentetor.Utils.Intervals
{
    /// <summary>
    /// A month that starts on the first day. Equality against IMonth also compares FirstOfMonth, so
    /// it can match a RotatedMonth that starts on the first.
    /// </summary>
    public sealed class RegularMonth : IMonth, IEquatable<IMonth>, IEquatable<RegularMonth>
    {
        public RegularMonth(int month, int year)
        {
            Month = Check.InRange(month, 1, 12, "month");
            Year = year;
        }

        public FirstDayOfMonth FirstOfMonth => FirstDayOfMonth.First;

        public int Month { get; }
        public int Year { get; }

        /// <summary>
        /// Half-open range in days: from the first of the month to the first of the next month.
        /// </summary>
        public IInterval<NodaTime.LocalDate> Zeitraum => new Interval<NodaTime.LocalDate>(FirstOfMonth.ToLocalDate(Year, Month), FirstOfMonth.ToLocalDate(Year, Month).PlusMonths(1));

        public bool Equals(IMonth other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return FirstOfMonth == other.FirstOfMonth && Month == other.Month && Year == other.Year;
        }

        public bool Equals(RegularMonth other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // FirstOfMonth is always First here, so it is left out of the comparison and the hash.
            return Month == other.Month && Year == other.Year;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance. 
        /// </summary>
        /// <returns>
        /// true if the specified object is a <see cref="T:System.Object"/> and is equal to this instance; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with this instance, or null. </param>
        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Only another RegularMonth is equal through object.Equals, even though Equals(IMonth)
            // can match a RotatedMonth with the same values.
            return obj is RegularMonth rm && Equals(rm);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Month;
                hashCode = (hashCode * 397) ^ Year;
                return hashCode;
            }
        }

        public static bool operator ==(RegularMonth left, RegularMonth right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RegularMonth left, RegularMonth right)
        {
            return !Equals(left, right);
        }
    }
}
