/*
 * RessourceId is a typed int key, with a converter to and from int. The readonly struct holds one
 * int, so copies are independent and equality is by that number.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct RessourceId : IEquatable<RessourceId>
    {
        public RessourceId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(RessourceId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // True only when obj is a RessourceId with the same Value; e.g. RessourceId 8 against
            // a boxed int 8 is false.
            if (obj is RessourceId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"RessourceId #{Value}";

        public static bool operator ==(RessourceId left, RessourceId right) => left.Equals(right);
        public static bool operator !=(RessourceId left, RessourceId right) => !left.Equals(right);

        /// <summary>
        /// Unchecked conversion from any int.
        /// </summary>
        public static implicit operator RessourceId(int id) => new RessourceId(id);
    }

    public readonly struct WrappedRessourceId : IWrapped<RessourceId, int>
    {
        public int From(RessourceId wrap) => wrap.Value;
        public RessourceId Into(int wrapped) => (RessourceId)wrapped;
    }

}
