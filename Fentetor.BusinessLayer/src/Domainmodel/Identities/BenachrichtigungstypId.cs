/*
 * Wraps one int in an immutable BenachrichtigungstypId struct whose equality, hash code and string
 * form come from that int, and adds WrappedBenachrichtigungstypId, which converts between the id
 * and its int for IWrapped.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BenachrichtigungstypId : IEquatable<BenachrichtigungstypId>
    {
        public BenachrichtigungstypId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(BenachrichtigungstypId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Returns true only for a boxed BenachrichtigungstypId carrying the same Value; null
            // and every other type give false.
            return obj is BenachrichtigungstypId && this.Equals((BenachrichtigungstypId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"BenachrichtigungstypId #{this.Value}";
        }

        public static bool operator ==(BenachrichtigungstypId left, BenachrichtigungstypId right)
        {
            // The operators reuse the typed Equals, so ==, != and Equals never disagree.
            return left.Equals(right);
        }

        public static bool operator !=(BenachrichtigungstypId left, BenachrichtigungstypId right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Implicit, so a plain int converts without a cast; Into depends on this.
        /// </summary>
        public static implicit operator BenachrichtigungstypId(int id)
        {
            return new BenachrichtigungstypId(id);
        }
    }

    public readonly struct WrappedBenachrichtigungstypId : IWrapped<BenachrichtigungstypId, int>
    {
        public int From(BenachrichtigungstypId wrap)
        {
            return wrap.Value;
        }

        public BenachrichtigungstypId Into(int wrapped)
        {
            return (BenachrichtigungstypId) wrapped;
        }
    }
}
