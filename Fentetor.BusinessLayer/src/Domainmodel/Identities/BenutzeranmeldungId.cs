/*
 * Holds one int in an immutable BenutzeranmeldungId struct so it compares, hashes and prints by
 * that int while staying a type distinct from plain ints and other ids.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct BenutzeranmeldungId : IEquatable<BenutzeranmeldungId>
    {
        public BenutzeranmeldungId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(BenutzeranmeldungId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // False for null or for anything that is not a BenutzeranmeldungId, including a boxed
            // int of the same number.
            return obj is BenutzeranmeldungId && this.Equals((BenutzeranmeldungId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"BenutzeranmeldungId #{this.Value}";
        }

        public static bool operator ==(BenutzeranmeldungId left, BenutzeranmeldungId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(BenutzeranmeldungId left, BenutzeranmeldungId right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Lets an int be assigned directly, as in BenutzeranmeldungId id = 42; without a cast.
        /// </summary>
        public static implicit operator BenutzeranmeldungId(int id)
        {
            return new BenutzeranmeldungId(id);
        }
    }
}
