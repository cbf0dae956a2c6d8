/*
 * RessourcenstatusId keeps an int key in its own readonly type, with a stateless converter between
 * it and int. Equality, hashing and text use Value only, so two ids from the same number are
 * interchangeable.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct RessourcenstatusId : IEquatable<RessourcenstatusId>
    {
        public RessourcenstatusId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(RessourcenstatusId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is RessourcenstatusId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: 2 prints as "RessourcenstatusId #2".
        /// </summary>
        public override string ToString() => $"RessourcenstatusId #{Value}";

        public static bool operator ==(RessourcenstatusId left, RessourcenstatusId right) => left.Equals(right);
        public static bool operator !=(RessourcenstatusId left, RessourcenstatusId right) => !left.Equals(right);

        /// <summary>
        /// No check on the number: 0, negatives and default(RessourcenstatusId) are all valid ids.
        /// </summary>
        public static implicit operator RessourcenstatusId(int id) => new RessourcenstatusId(id);
    }

    public readonly struct WrappedRessourcenstatusId : IWrapped<RessourcenstatusId, int>
    {
        public int From(RessourcenstatusId wrap) => wrap.Value;
        public RessourcenstatusId Into(int wrapped) => (RessourcenstatusId)wrapped;
    }

}
