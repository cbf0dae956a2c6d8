/*
 * MediumId is a typed int identifier, with a converter named WrappedMedienId that maps it to and
 * from int. Equality and hashing depend on Value alone.
 */
using Fentetor.Utils.Containers;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct MediumId : IEquatable<MediumId>
    {
        public MediumId(int value) => Value = value;

        public int Value { get; }

        public bool Equals(MediumId other) => Value == other.Value;

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Only a boxed MediumId can match; other ids or a boxed int with the same number
            // return false.
            if (obj is MediumId c) return Equals(c);
            return false;
        }

        public override int GetHashCode() => Value;

        public override string ToString() => $"MedienId #{Value}";

        public static bool operator ==(MediumId left, MediumId right) => left.Equals(right);
        public static bool operator !=(MediumId left, MediumId right) => !left.Equals(right);

        public static implicit operator MediumId(int id) => new MediumId(id);
    }

    public readonly struct WrappedMedienId : IWrapped<MediumId, int>
    {
        public int From(MediumId wrap) => wrap.Value;
        /// <summary>
        /// Relies on the implicit int conversion declared on MediumId.
        /// </summary>
        public MediumId Into(int wrapped) => (MediumId)wrapped;
    }
}
