/*
 * EinheitId is a strongly typed int key, paired with a converter between the key and its int. The
 * struct is readonly and holds just Value, so copies are cheap and compare by that number.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct EinheitId : IEquatable<EinheitId>
    {
        public EinheitId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(EinheitId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is EinheitId c) return Equals(c);
            return false;
        }
        /// <summary>
        /// The hash is the int itself: ids 1, 2 and 3 hash to 1, 2 and 3, and equal ids always hash
        /// alike.
        /// </summary>
        public override int GetHashCode() => Value;
        public override string ToString() => $"EinheitId #{Value}";

        public static bool operator ==(EinheitId left, EinheitId right) => left.Equals(right);
        public static bool operator !=(EinheitId left, EinheitId right) => !left.Equals(right);

        public static implicit operator EinheitId(int id) => new EinheitId(id);
    }

    public readonly struct WrappedEinheitId : IWrapped<EinheitId, int>
    {
        public int From(EinheitId wrap) => wrap.Value;
        public EinheitId Into(int wrapped) => (EinheitId)wrapped;
    }

}
