/*
 * FehlzeitbuchungId keeps an int key in a type of its own so it is not confused with FehlzeitId or
 * the other ids. A From/Into pair maps it to and from int. Equality, hash and text depend only on
 * Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct FehlzeitbuchungId : IEquatable<FehlzeitbuchungId>
    {
        public FehlzeitbuchungId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FehlzeitbuchungId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is FehlzeitbuchungId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: an id of 15 yields "FehlzeitbuchungId #15".
        /// </summary>
        public override string ToString() => $"FehlzeitbuchungId #{Value}";

        public static bool operator ==(FehlzeitbuchungId left, FehlzeitbuchungId right) => left.Equals(right);
        public static bool operator !=(FehlzeitbuchungId left, FehlzeitbuchungId right) => !left.Equals(right);

        /// <summary>
        /// Because every int converts unchecked, default(FehlzeitbuchungId) and an id built from 0
        /// are equal.
        /// </summary>
        public static implicit operator FehlzeitbuchungId(int id) => new FehlzeitbuchungId(id);
    }

    public readonly struct WrappedFehlzeitbuchungId : IWrapped<FehlzeitbuchungId, int>
    {
        public int From(FehlzeitbuchungId wrap) => wrap.Value;
        public FehlzeitbuchungId Into(int wrapped) => (FehlzeitbuchungId)wrapped;
    }

}
