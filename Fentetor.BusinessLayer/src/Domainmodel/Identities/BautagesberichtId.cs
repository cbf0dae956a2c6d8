/*
 * Wraps a Guid, not an int, in an immutable BautagesberichtId struct with equality on that Guid,
 * and provides WrappedBautagesberichtId to convert between the id and the Guid through IWrapped.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BautagesberichtId : IEquatable<BautagesberichtId>
    {
        public BautagesberichtId(Guid value)
        {
            this.Value = value;
        }

        public Guid Value { get; }

        public bool Equals(BautagesberichtId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is BautagesberichtId && this.Equals((BautagesberichtId)obj);
        }

        /// <summary>
        /// Delegates to the Guid's hash, which stays consistent with Equals because Equals compares
        /// the Guid values.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public override string ToString()
        {
            // The Guid prints in its default hyphenated form, so the text is "BautagesberichtId #"
            // followed by 36 characters.
            return $"BautagesberichtId #{this.Value}";
        }

        public static bool operator ==(BautagesberichtId left, BautagesberichtId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(BautagesberichtId left, BautagesberichtId right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Allows a Guid to be passed wherever a BautagesberichtId is expected; Into relies on this
        /// conversion.
        /// </summary>
        public static implicit operator BautagesberichtId(Guid id)
        {
            return new BautagesberichtId(id);
        }
    }

    public readonly struct WrappedBautagesberichtId : IWrapped<BautagesberichtId, Guid>
    {
        public Guid From(BautagesberichtId wrap)
        {
            return wrap.Value;
        }

        public BautagesberichtId Into(Guid wrapped)
        {
            return (BautagesberichtId) wrapped;
        }
    }
}
