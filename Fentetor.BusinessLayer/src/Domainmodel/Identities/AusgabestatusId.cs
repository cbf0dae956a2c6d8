/*
 * Turns an int into a distinct AusgabestatusId value whose identity is that int: equal ints give
 * equal ids and equal hash codes. WrappedAusgabestatusId exposes From and Into so code written
 * against IWrapped can convert in both directions.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct AusgabestatusId : IEquatable<AusgabestatusId>
    {
        public AusgabestatusId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(AusgabestatusId other)
        {
            return this.Value == other.Value;
        }

        /// <summary>
        /// Null and objects of any other type, including boxed ints, yield false at the null check
        /// or the type test.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AusgabestatusId && this.Equals((AusgabestatusId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        /// <summary>
        /// Renders like "AusgabestatusId #7", so the text names the id kind beside the number.
        /// </summary>
        public override string ToString()
        {
            return $"AusgabestatusId #{this.Value}";
        }

        public static bool operator ==(AusgabestatusId left, AusgabestatusId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AusgabestatusId left, AusgabestatusId right)
        {
            return !left.Equals(right);
        }

        public static implicit operator AusgabestatusId(int id)
        {
            return new AusgabestatusId(id);
        }
    }


    public readonly struct WrappedAusgabestatusId : IWrapped<AusgabestatusId, int>
    {
        public int From(AusgabestatusId wrap)
        {
            return wrap.Value;
        }

        public AusgabestatusId Into(int wrapped)
        {
            return (AusgabestatusId) wrapped;
        }
    }
}
