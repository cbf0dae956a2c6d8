using System;

namespace Fentetor.Utils.Intervals
{
    /// <summary>
    /// A month whose start day is given by FirstOfMonth. Two rotated months with the same number
    /// and year but different start days are not equal.
    /// </summary>
    public sealed class RotatedMonth : IMonth, IEquatable<IMonth>, IEquatable<RotatedMonth>
    {
        public RotatedMonth(FirstDayOfMonth firstOfMonth, int month, int year)
        {
            FirstOfMonth = Check.NotNull(firstOfMonth, "firstOfMonth");
            Month = Check.InRange(month, 1, 12, "month");
            Year = year;
        }

        public FirstDayOfMonth FirstOfMonth { get; }

        public int Month { get; }

        public int Year { get; }

        /// <summary>
        /// Runs from this month's shifted start to the same day one month later.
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

        public bool Equals(RotatedMonth other)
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

            // A RegularMonth is never equal through object.Equals, although Equals(IMonth) may
            // report equality for the same values.
            return obj is RotatedMonth rm && Equals(rm);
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
                // FirstOfMonth takes part in the hash because it takes part in equality.
                var hashCode = FirstOfMonth.GetHashCode();
                hashCode = (hashCode * 397) ^ Month;
                hashCode = (hashCode * 397) ^ Year;
                return hashCode;
            }
        }

        public static bool operator ==(RotatedMonth left, RotatedMonth right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RotatedMonth left, RotatedMonth right)
        {
            return !Equals(left, right);
        }
    }
}
