/*
 * BenutzertypId is a typed int identifier with a stateless companion. The companion's From and
 * Into turn an id into its int and back, so Into(From(x)) equals x. Two ids are equal exactly when
 * their ints match.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BenutzertypId : IEquatable<BenutzertypId>
    {
        public BenutzertypId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(BenutzertypId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Only another BenutzertypId can match. A boxed int 4, or a BenutzerId 4 passed as
            // object, compares false against BenutzertypId 4.
            if (obj is BenutzertypId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"BenutzertypId #{Value}";

        public static bool operator ==(BenutzertypId left, BenutzertypId right) => left.Equals(right);
        public static bool operator !=(BenutzertypId left, BenutzertypId right) => !left.Equals(right);

        public static implicit operator BenutzertypId(int id) => new BenutzertypId(id);
    }

    public readonly struct WrappedBenutzertypId : IWrapped<BenutzertypId, int>
    {
        public int From(BenutzertypId wrap) => wrap.Value;
        public BenutzertypId Into(int wrapped) => (BenutzertypId)wrapped;
    }

}
