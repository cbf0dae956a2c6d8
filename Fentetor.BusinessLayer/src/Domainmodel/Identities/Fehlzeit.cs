/*
 * FehlzeitId is a typed int identifier, with a converter that reads Value out and builds an id
 * back from an int. The == and != operators delegate to Equals, so all three always agree.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct FehlzeitId : IEquatable<FehlzeitId>
    {
        public FehlzeitId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FehlzeitId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            // Returns early on null before the type test; the comparison never reaches
            // Equals(FehlzeitId) in that case.
            if (obj is null) return false;
            if (obj is FehlzeitId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"FehlzeitId #{Value}";

        public static bool operator ==(FehlzeitId left, FehlzeitId right) => left.Equals(right);
        public static bool operator !=(FehlzeitId left, FehlzeitId right) => !left.Equals(right);

        public static implicit operator FehlzeitId(int id) => new FehlzeitId(id);
    }

    public readonly struct WrappedFehlzeitId : IWrapped<FehlzeitId, int>
    {
        public int From(FehlzeitId wrap) => wrap.Value;
        public FehlzeitId Into(int wrapped) => (FehlzeitId)wrapped;
    }

}
