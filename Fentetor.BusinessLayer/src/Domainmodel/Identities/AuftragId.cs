/*
 * Gives AuftragId values their own type: an immutable struct around one int whose equality, hash
 * and text all come from that int, plus a companion struct that converts between the id and its
 * raw int through the IWrapped contract.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct AuftragId : IEquatable<AuftragId>
    {
        public AuftragId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(AuftragId other)
        {
            return this.Value == other.Value;
        }

        /// <summary>
        /// Any argument that is not an AuftragId, a boxed int included, compares unequal; only a
        /// boxed AuftragId with the same Value matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AuftragId && this.Equals((AuftragId)obj);
        }

        /// <summary>
        /// The int itself is the hash, so ids that are equal under Equals always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"AuftragId #{this.Value}";
        }

        public static bool operator ==(AuftragId left, AuftragId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AuftragId left, AuftragId right)
        {
            return !left.Equals(right);
        }

        public static implicit operator AuftragId(int id)
        {
            return new AuftragId(id);
        }
    }

    public readonly struct WrappedAuftragId : IWrapped<AuftragId, int>
    {
        public int From(AuftragId wrap)
        {
            return wrap.Value;
        }

        public AuftragId Into(int wrapped)
        {
            return (AuftragId)wrapped;
        }
    }
}
