/*
 * Gives BenachrichtigungsadresseId keys a type of their own: an immutable struct holding one int,
 * compared, hashed and printed by that int. WrappedBenachrichtigungsadresseId adapts it to
 * IWrapped so callers can move between the id and its raw int.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BenachrichtigungsadresseId : IEquatable<BenachrichtigungsadresseId>
    {
        public BenachrichtigungsadresseId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(BenachrichtigungsadresseId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Type test first: any object that is not a BenachrichtigungsadresseId, such as a
            // boxed int with the same number, is unequal.
            return obj is BenachrichtigungsadresseId && this.Equals((BenachrichtigungsadresseId)obj);
        }

        public override int GetHashCode()
        {
            // Equal ids share the int as their hash; zero and negative values hash to themselves
            // as well.
            return this.Value;
        }

        public override string ToString()
        {
            return $"BenachrichtigungsadresseId #{this.Value}";
        }

        public static bool operator ==(BenachrichtigungsadresseId left, BenachrichtigungsadresseId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(BenachrichtigungsadresseId left, BenachrichtigungsadresseId right)
        {
            return !left.Equals(right);
        }

        public static implicit operator BenachrichtigungsadresseId(int id)
        {
            return new BenachrichtigungsadresseId(id);
        }
    }

    public readonly struct WrappedBenachrichtigungsadresseId : IWrapped<BenachrichtigungsadresseId, int>
    {
        public int From(BenachrichtigungsadresseId wrap)
        {
            return wrap.Value;
        }

        public BenachrichtigungsadresseId Into(int wrapped)
        {
            // Uses the implicit int conversion, so Into(From(id)) returns an id equal to the
            // original.
            return (BenachrichtigungsadresseId) wrapped;
        }
    }
}
