/*
 * RessourcentypId is a typed int key, separate from RessourceId, with a converter that reads Value
 * out and rebuilds an id from an int. The == and != operators defer to Equals.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct RessourcentypId : IEquatable<RessourcentypId>
    {
        public RessourcentypId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(RessourcentypId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // A boxed RessourceId or int with the same number compares false.
            if (obj is RessourcentypId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"RessourcentypId #{Value}";

        public static bool operator ==(RessourcentypId left, RessourcentypId right) => left.Equals(right);
        public static bool operator !=(RessourcentypId left, RessourcentypId right) => !left.Equals(right);

        /// <summary>
        /// Lets any int, unchecked, be used where RessourcentypId is expected.
        /// </summary>
        public static implicit operator RessourcentypId(int id) => new RessourcentypId(id);
    }

    public readonly struct WrappedRessourcentypId : IWrapped<RessourcentypId, int>
    {
        public int From(RessourcentypId wrap) => wrap.Value;
        public RessourcentypId Into(int wrapped) => (RessourcentypId)wrapped;
    }

}
