/*
 * FeiertagId is an identifier backed by an int, with a converter struct for IWrapped-based code.
 * Two ids match only when both are FeiertagId and their ints agree.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct FeiertagId : IEquatable<FeiertagId>
    {
        public FeiertagId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FeiertagId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is FeiertagId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"FeiertagId #{Value}";

        public static bool operator ==(FeiertagId left, FeiertagId right) => left.Equals(right);
        public static bool operator !=(FeiertagId left, FeiertagId right) => !left.Equals(right);

        /// <summary>
        /// Because the conversion is implicit, a plain int argument compiles where FeiertagId is
        /// expected. Into relies on this same operator through its cast.
        /// </summary>
        public static implicit operator FeiertagId(int id) => new FeiertagId(id);
    }

    public readonly struct WrappedFeiertagId : IWrapped<FeiertagId, int>
    {
        public int From(FeiertagId wrap) => wrap.Value;
        public FeiertagId Into(int wrapped) => (FeiertagId)wrapped;
    }

}
