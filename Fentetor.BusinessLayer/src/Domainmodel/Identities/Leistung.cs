/*
 * LeistungId is a strongly typed int key, with a converter between the key and int for
 * IWrapped-based code. Being a readonly struct with one int, it copies by value and compares by
 * that int.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct LeistungId : IEquatable<LeistungId>
    {
        public LeistungId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(LeistungId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is LeistungId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: an id of 42 prints as "LeistungId #42".
        /// </summary>
        public override string ToString() => $"LeistungId #{Value}";

        public static bool operator ==(LeistungId left, LeistungId right) => left.Equals(right);
        public static bool operator !=(LeistungId left, LeistungId right) => !left.Equals(right);

        /// <summary>
        /// Unchecked: 0 and negative ints become ids too.
        /// </summary>
        public static implicit operator LeistungId(int id) => new LeistungId(id);
    }

    public readonly struct WrappedLeistungId : IWrapped<LeistungId, int>
    {
        public int From(LeistungId wrap) => wrap.Value;
        public LeistungId Into(int wrapped) => (LeistungId)wrapped;
    }

}
