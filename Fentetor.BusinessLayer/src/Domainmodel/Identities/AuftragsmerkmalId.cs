/*
 * Keeps AuftragsmerkmalId keys apart from plain ints by wrapping one in an immutable struct with
 * value-based equality and hashing, and adds WrappedAuftragsmerkmalId to convert between the id
 * and its int through IWrapped.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct AuftragsmerkmalId : IEquatable<AuftragsmerkmalId>
    {
        public AuftragsmerkmalId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(AuftragsmerkmalId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AuftragsmerkmalId && this.Equals((AuftragsmerkmalId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"AuftragsmerkmalId #{this.Value}";
        }

        /// <summary>
        /// Both operators delegate to the typed Equals, so they always agree with it: two ids
        /// holding 5 are equal, ids holding 5 and 6 are not.
        /// </summary>
        public static bool operator ==(AuftragsmerkmalId left, AuftragsmerkmalId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AuftragsmerkmalId left, AuftragsmerkmalId right)
        {
            return !left.Equals(right);
        }
    }

    public readonly struct WrappedAuftragsmerkmalId : IWrapped<AuftragsmerkmalId, int>
    {
        public int From(AuftragsmerkmalId wrap)
        {
            return wrap.Value;
        }

        /// <summary>
        /// This struct declares no conversion from int, so the id is built with its constructor
        /// here.
        /// </summary>
        public AuftragsmerkmalId Into(int wrapped)
        {
            return new AuftragsmerkmalId(wrapped);
        }
    }
}
