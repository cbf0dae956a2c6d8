/*
 * EinstellungId keeps an int key in a type distinct from the other ids here. Its companion lets
 * code that goes through IWrapped move between the id and its int. All behaviour rests on Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct EinstellungId : IEquatable<EinstellungId>
    {
        public EinstellungId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(EinstellungId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is EinstellungId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"EinstellungId #{Value}";

        public static bool operator ==(EinstellungId left, EinstellungId right) => left.Equals(right);
        public static bool operator !=(EinstellungId left, EinstellungId right) => !left.Equals(right);

        /// <summary>
        /// Lets a plain int stand where an EinstellungId is expected, e.g. EinstellungId x = 9,
        /// with no range check on the number.
        /// </summary>
        public static implicit operator EinstellungId(int id) => new EinstellungId(id);
    }

    public readonly struct WrappedEinstellungId : IWrapped<EinstellungId, int>
    {
        public int From(EinstellungId wrap) => wrap.Value;
        public EinstellungId Into(int wrapped) => (EinstellungId)wrapped;
    }

}
