/*
 * Wraps one int in an immutable AuftragRessourceId struct whose equality, hash code and text
 * depend on that int alone; the companion WrappedAuftragRessourceId turns the id into its raw int
 * and back through IWrapped.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct AuftragRessourceId : IEquatable<AuftragRessourceId>
    {
        public AuftragRessourceId(int value)
        {
            this.Value = value;
        }

        public int Value { get; }

        public bool Equals(AuftragRessourceId other)
        {
            return this.Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Returns false for null, for a boxed int and for any other type; only a boxed
            // AuftragRessourceId with an equal Value is equal.
            return obj is AuftragRessourceId && this.Equals((AuftragRessourceId)obj);
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return $"AuftragRessourceId #{this.Value}";
        }

        public static bool operator ==(AuftragRessourceId left, AuftragRessourceId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AuftragRessourceId left, AuftragRessourceId right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Lets a bare int be used where an AuftragRessourceId is expected; Into below depends on
        /// this conversion for its cast.
        /// </summary>
        public static implicit operator AuftragRessourceId(int id)
        {
            return new AuftragRessourceId(id);
        }
    }

    public readonly struct WrappedAuftragRessourceId : IWrapped<AuftragRessourceId, int>
    {
        public int From(AuftragRessourceId wrap)
        {
            return wrap.Value;
        }

        public AuftragRessourceId Into(int wrapped)
        {
            return (AuftragRessourceId) wrapped;
        }
    }
}
