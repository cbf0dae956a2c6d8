/*
 * Represents an AuftragstatusId as an immutable struct over one int with equality and hashing
 * taken from that int, and pairs it with WrappedAuftragstatusId, which maps between the id and the
 * raw int for IWrapped consumers.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct AuftragstatusId : IEquatable<AuftragstatusId>
    {
        public AuftragstatusId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(AuftragstatusId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AuftragstatusId && this.Equals((AuftragstatusId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"AuftragstatusId #{this.Value}";
        }

        /// <summary>
        /// object.Equals boxes both operands and ends in the Equals(object) override, which unboxes
        /// and compares Value, so the result matches the typed Equals.
        /// </summary>
        public static bool operator ==(AuftragstatusId left, AuftragstatusId right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(AuftragstatusId left, AuftragstatusId right)
        {
            return !object.Equals(left, right);
        }

        public static implicit operator AuftragstatusId(int id)
        {
            return new AuftragstatusId(id);
        }
    }

    public readonly struct WrappedAuftragstatusId : IWrapped<AuftragstatusId, int>
    {
        public int From(AuftragstatusId wrap)
        {
            return wrap.Value;
        }

        /// <summary>
        /// The cast goes through the implicit int conversion declared on AuftragstatusId, so
        /// Into(From(id)) equals id.
        /// </summary>
        public AuftragstatusId Into(int wrapped)
        {
            return (AuftragstatusId) wrapped;
        }
    }
}
