/*
 * LeistungsverzeichnisId gives an int key its own type, so it cannot be swapped with a LeistungId
 * by mistake, and pairs it with a From/Into converter. Equality and hashing read only Value, so
 * two instances built from the same int are interchangeable.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct LeistungsverzeichnisId : IEquatable<LeistungsverzeichnisId>
    {
        public LeistungsverzeichnisId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(LeistungsverzeichnisId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // A LeistungId carrying the same number, passed as object, still returns false here.
            if (obj is LeistungsverzeichnisId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"LeistungsverzeichnisId #{Value}";

        public static bool operator ==(LeistungsverzeichnisId left, LeistungsverzeichnisId right) => left.Equals(right);
        public static bool operator !=(LeistungsverzeichnisId left, LeistungsverzeichnisId right) => !left.Equals(right);

        public static implicit operator LeistungsverzeichnisId(int id) => new LeistungsverzeichnisId(id);
    }

    public readonly struct WrappedLeistungsverzeichnisId : IWrapped<LeistungsverzeichnisId, int>
    {
        public int From(LeistungsverzeichnisId wrap) => wrap.Value;
        /// <summary>
        /// Into(From(x)) == x holds for every id.
        /// </summary>
        public LeistungsverzeichnisId Into(int wrapped) => (LeistungsverzeichnisId)wrapped;
    }

}
