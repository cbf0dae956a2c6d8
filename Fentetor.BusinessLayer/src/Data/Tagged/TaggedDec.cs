/*
 * Wraps a decimal in a struct tagged by a unit type parameter, so a value carries its unit in its
 * type. Each operator unwraps Value, applies decimal arithmetic and wraps the result again.
 * Decimal rules therefore carry over unchanged: division or remainder by zero throws
 * DivideByZeroException, and results too large for decimal throw OverflowException. Equality,
 * hashing and ordering all go through Value. Implicit conversions in both directions let plain
 * decimals flow in and out.
 */
using System;

namespace Fentetor.BusinessLayer.Data.Tagged
{
    public readonly struct TaggedDec<TUnit> : IEquatable<TaggedDec<TUnit>>, IComparable<TaggedDec<TUnit>>, IComparable
    {
        public readonly Decimal Value;
        public TaggedDec(Decimal value) => Value = value;

        /// <summary>
        /// The binary operators are declared only for two operands of the same TUnit.
        /// </summary>
        public static TaggedDec<TUnit> operator +(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => new TaggedDec<TUnit>(first.Value + second.Value);
        public static TaggedDec<TUnit> operator -(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => new TaggedDec<TUnit>(first.Value - second.Value);
        public static TaggedDec<TUnit> operator /(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => new TaggedDec<TUnit>(first.Value / second.Value);
        public static TaggedDec<TUnit> operator *(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => new TaggedDec<TUnit>(first.Value * second.Value);
        public static TaggedDec<TUnit> operator %(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => new TaggedDec<TUnit>(first.Value % second.Value);

        public static Boolean operator >(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => first.Value > second.Value;
        public static Boolean operator <(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => first.Value < second.Value;
        public static Boolean operator >=(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => first.Value >= second.Value;
        public static Boolean operator <=(TaggedDec<TUnit> first, TaggedDec<TUnit> second)
            => first.Value <= second.Value;

        public static TaggedDec<TUnit> operator +(TaggedDec<TUnit> first)
            => new TaggedDec<TUnit>(first.Value);
        public static TaggedDec<TUnit> operator -(TaggedDec<TUnit> first)
            => new TaggedDec<TUnit>(-first.Value);
        /// <summary>
        /// C# derives both prefix and postfix -- from this one operator, which subtracts
        /// decimal.One; ++ below adds it.
        /// </summary>
        public static TaggedDec<TUnit> operator --(TaggedDec<TUnit> first)
            => new TaggedDec<TUnit>(first.Value - decimal.One);
        public static TaggedDec<TUnit> operator ++(TaggedDec<TUnit> first)
            => new TaggedDec<TUnit>(first.Value + decimal.One);
        /// <summary>
        /// Both conversions are implicit. A TaggedDec can go wherever a decimal is expected, and a
        /// decimal literal assigns to any unit, e.g. TaggedDec&lt;X&gt; x = 2.5m.
        /// </summary>
        public static implicit operator TaggedDec<TUnit>(Decimal value) => new TaggedDec<TUnit>(value);
        public static implicit operator Decimal(TaggedDec<TUnit> value) => value.Value;

        /// <summary>
        /// Uses decimal ==, which ignores trailing zeros, so 1.0m equals 1.00m; decimal's own
        /// GetHashCode gives such equal values the same hash.
        /// </summary>
        public bool Equals(TaggedDec<TUnit> other) => Value == other.Value;
        public override bool Equals(object obj)
            => obj switch
            {
                null => false,
                TaggedDec<TUnit> c => Equals(c),
                _ => false
            };
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(TaggedDec<TUnit> left, TaggedDec<TUnit> right) => left.Equals(right);
        public static bool operator !=(TaggedDec<TUnit> left, TaggedDec<TUnit> right) => !left.Equals(right);

        public int CompareTo(TaggedDec<TUnit> other) => Value.CompareTo(other.Value);
        /// <summary>
        /// Accepts only a boxed decimal, not a boxed TaggedDec. Null returns 1, so null orders
        /// first; any other type, a boxed TaggedDec included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
            => obj switch
            {
                null => 1,
                decimal d => Value.CompareTo(d),
                _ => throw new ArgumentException("must be decimal")
            };

        /// <summary>
        /// Appends the unit's type name and formats the number with the current culture, e.g. 3.5
        /// tagged with a type named Grad prints "3.5 Grad" under an invariant-style culture.
        /// </summary>
        public override string ToString() => $"{Value} {typeof(TUnit).Name}";
    }
}
