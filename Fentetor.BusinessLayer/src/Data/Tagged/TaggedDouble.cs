/*
 * Wraps a double tagged by a unit type parameter, unwrapping Value for every operator and wrapping
 * the result again. IEEE double rules apply underneath: division by zero yields infinity or NaN
 * instead of throwing. Equality is approximate and hashing is constant. Ordering, however, uses
 * exact double comparison, so two values can be Equal and still compare as different in CompareTo.
 */
using System;

namespace Fentetor.BusinessLayer.Data.Tagged
{
    public readonly struct TaggedDouble<TUnit> : IEquatable<TaggedDouble<TUnit>>, IComparable<TaggedDouble<TUnit>>, IComparable
    {
        public readonly Double Value;
        public TaggedDouble(Double value) => Value = value;

        public static TaggedDouble<TUnit> operator +(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => new TaggedDouble<TUnit>(first.Value + second.Value);
        public static TaggedDouble<TUnit> operator -(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => new TaggedDouble<TUnit>(first.Value - second.Value);
        public static TaggedDouble<TUnit> operator /(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => new TaggedDouble<TUnit>(first.Value / second.Value);
        public static TaggedDouble<TUnit> operator *(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => new TaggedDouble<TUnit>(first.Value * second.Value);
        public static TaggedDouble<TUnit> operator %(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => new TaggedDouble<TUnit>(first.Value % second.Value);

        public static Boolean operator >(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => first.Value > second.Value;
        public static Boolean operator <(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => first.Value < second.Value;
        public static Boolean operator >=(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => first.Value >= second.Value;
        public static Boolean operator <=(TaggedDouble<TUnit> first, TaggedDouble<TUnit> second)
            => first.Value <= second.Value;

        public static TaggedDouble<TUnit> operator +(TaggedDouble<TUnit> first)
            => new TaggedDouble<TUnit>(first.Value);
        public static TaggedDouble<TUnit> operator -(TaggedDouble<TUnit> first)
            => new TaggedDouble<TUnit>(-first.Value);
        /// <summary>
        /// One operator serves both prefix and postfix forms; it subtracts 1.0, and ++ below adds
        /// it.
        /// </summary>
        public static TaggedDouble<TUnit> operator --(TaggedDouble<TUnit> first)
            => new TaggedDouble<TUnit>(first.Value - 1.0);
        public static TaggedDouble<TUnit> operator ++(TaggedDouble<TUnit> first)
            => new TaggedDouble<TUnit>(first.Value + 1.0);
        /// <summary>
        /// These conversions are implicit, so any double literal becomes a value of any unit and
        /// any TaggedDouble passes where a double is expected.
        /// </summary>
        public static implicit operator TaggedDouble<TUnit>(Double value) => new TaggedDouble<TUnit>(value);
        public static implicit operator Double(TaggedDouble<TUnit> value) => value.Value;

        /// <summary>
        /// Values count as equal when they differ by less than 1e-6, e.g. 1.0000005 == 1.0. The
        /// hash below is the same for every value, so values equal within the tolerance share a hash.
        /// </summary>
        public bool Equals(TaggedDouble<TUnit> other) => Math.Abs(Value - other.Value) < 0.000001;
        public override bool Equals(object obj)
            => obj switch
            {
                null => false,
                TaggedDouble<TUnit> c => Equals(c),
                _ => false
            };
        /// <summary>
        /// With one shared hash, a HashSet or Dictionary keyed by this type compares each key
        /// against every other through Equals.
        /// </summary>
        public override int GetHashCode() => 0;
        /// <summary>
        /// == and != use the tolerance check. A NaN Value equals nothing, not even itself, because
        /// Math.Abs(NaN) &lt; 0.000001 is false.
        /// </summary>
        public static bool operator ==(TaggedDouble<TUnit> left, TaggedDouble<TUnit> right) => left.Equals(right);
        public static bool operator !=(TaggedDouble<TUnit> left, TaggedDouble<TUnit> right) => !left.Equals(right);

        /// <summary>
        /// Exact ordering: 1.0000005 sorts after 1.0 even though Equals calls them equal, and
        /// double.CompareTo places NaN below every other value.
        /// </summary>
        public int CompareTo(TaggedDouble<TUnit> other) => Value.CompareTo(other.Value);
        /// <summary>
        /// Only a boxed double is accepted. Null returns 1, and every other type, including a boxed
        /// TaggedDouble, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
            => obj switch
            {
                null => 1,
                double d => Value.CompareTo(d),
                _ => throw new ArgumentException("must be double")
            };

        public override string ToString() => $"{Value} {typeof(TUnit).Name}";
    }
}
