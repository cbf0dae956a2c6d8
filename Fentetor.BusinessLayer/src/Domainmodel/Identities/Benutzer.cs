/*
 * Wraps an int key in the type BenutzerId so it cannot be passed where another kind of id is
 * expected. A companion struct converts it to and from the raw int. Equality, hashing and printing
 * all read only Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BenutzerId : IEquatable<BenutzerId>
    {
        public BenutzerId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(BenutzerId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is BenutzerId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"BenutzerId #{Value}";

        public static bool operator ==(BenutzerId left, BenutzerId right) => left.Equals(right);
        public static bool operator !=(BenutzerId left, BenutzerId right) => !left.Equals(right);

        /// <summary>
        /// Any int converts without a check, so 0, negative numbers and default(BenutzerId) are all
        /// accepted as ids.
        /// </summary>
        public static implicit operator BenutzerId(int id) => new BenutzerId(id);
    }

    public readonly struct WrappedBenutzerId : IWrapped<BenutzerId, int>
    {
        public int From(BenutzerId wrap) => wrap.Value;
        public BenutzerId Into(int wrapped) => (BenutzerId)wrapped;
    }

}
