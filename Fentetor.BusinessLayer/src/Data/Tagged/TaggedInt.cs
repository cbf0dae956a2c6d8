/*
 * Wraps an int tagged by a unit type parameter; each operator unwraps Value, applies int
 * arithmetic and wraps the result again. Integer rules carry over. Division by zero throws
 * DivideByZeroException. Overflow wraps around unless the code is compiled in a checked context.
 */
using System;

namespace Fentetor.BusinessLayer.Data.Tagged
{
    public readonly struct TaggedInt<TUnit> : IEquatable<TaggedInt<TUnit>>, IComparable<TaggedInt<TUnit>>, IComparable
    {
        public readonly int Value;
        public TaggedInt(int value) => Value = value;

        public static TaggedInt<TUnit> operator +(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => new TaggedInt<TUnit>(first.Value + second.Value);
        public static TaggedInt<TUnit> operator -(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => new TaggedInt<TUnit>(first.Value - second.Value);
        /// <summary>
        /// Integer division truncates toward zero, e.g. 7 / 2 gives 3 and -7 / 2 gives -3.
        /// </summary>
        public static TaggedInt<TUnit> operator /(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => new TaggedInt<TUnit>(first.Value / second.Value);
        public static TaggedInt<TUnit> operator *(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => new TaggedInt<TUnit>(first.Value * second.Value);
        /// <summary>
        /// The remainder takes the dividend's sign, e.g. -7 % 3 gives -1 and 7 % -3 gives 1.
        /// </summary>
        public static TaggedInt<TUnit> operator %(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => new TaggedInt<TUnit>(first.Value % second.Value);

        public static Boolean operator >(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => first.Value > second.Value;
        public static Boolean operator <(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => first.Value < second.Value;
        public static Boolean operator >=(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => first.Value >= second.Value;
        public static Boolean operator <=(TaggedInt<TUnit> first, TaggedInt<TUnit> second)
            => first.Value <= second.Value;

        public static TaggedInt<TUnit> operator +(TaggedInt<TUnit> first)
            => new TaggedInt<TUnit>(first.Value);
        public static TaggedInt<TUnit> operator -(TaggedInt<TUnit> first)
            => new TaggedInt<TUnit>(-first.Value);
        public static TaggedInt<TUnit> operator --(TaggedInt<TUnit> first)
            => new TaggedInt<TUnit>(first.Value - 1);
        public static TaggedInt<TUnit> operator ++(TaggedInt<TUnit> first)
            => new TaggedInt<TUnit>(first.Value + 1);
        /// <summary>
        /// The implicit conversions let int literals assign to any unit and let a TaggedInt pass
        /// wherever an int is expected.
        /// </summary>
        public static implicit operator TaggedInt<TUnit>(Int32 value) => new TaggedInt<TUnit>(value);
        public static implicit operator Int32(TaggedInt<TUnit> value) => value.Value;

        /// <summary>
        /// Applies the same tolerance test as the double variant. For ints the difference is below
        /// 0.000001 only when it is 0, so this amounts to exact equality, consistent with the
        /// Value-based hash below.
        /// </summary>
        public bool Equals(TaggedInt<TUnit> other) => Math.Abs(Value - other.Value) < 0.000001;
        public override bool Equals(object obj)
            => obj switch
            {
                null => false,
                TaggedInt<TUnit> c => Equals(c),
                _ => false
            };
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(TaggedInt<TUnit> left, TaggedInt<TUnit> right) => left.Equals(right);
        public static bool operator !=(TaggedInt<TUnit> left, TaggedInt<TUnit> right) => !left.Equals(right);

        public int CompareTo(TaggedInt<TUnit> other) => Value.CompareTo(other.Value);
        /// <summary>
        /// Only a boxed int is accepted. Null returns 1, and any other type, including a boxed
        /// TaggedInt, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
            => obj switch
            {
                null => 1,
                int i => Value.CompareTo(i),
                _ => throw new ArgumentException("must be int")
            };

        /// <summary>
        /// Prints the number followed by the unit type's name, e.g. "4 Grad" for a type named Grad.
        /// </summary>
        public override string ToString() => $"{Value} {typeof(TUnit).Name}";
    }
}
