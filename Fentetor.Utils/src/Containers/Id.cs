/*
 * Wraps an int identifier with an entity type tag, so an Id of one entity cannot be assigned to an
 * Id of another. Equality and hashing use only the int.
 */
namespace Fentetor.Utils.Containers
{
    public static class Id
    {
        public static Id<TEntity> IdOf<TEntity>(this int idVal)
        {
            return new Id<TEntity>(idVal);
        }
    }

    public struct Id<TEntity> : System.IEquatable<Id<TEntity>>
    {
        public Id(int get)
        {
            GetId = get;
        }

        public int GetId { get; }

        public bool Equals(Id<TEntity> other)
        {
            return GetId == other.GetId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is Id<TEntity> && Equals((Id<TEntity>)obj);
        }

        public override int GetHashCode()
        {
            // The hash is the id itself; for example, id 42 hashes to 42.
            return GetId;
        }

        public static bool operator ==(Id<TEntity> left, Id<TEntity> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Id<TEntity> left, Id<TEntity> right)
        {
            return !left.Equals(right);
        }

        public override string ToString() => $"Id<{typeof(TEntity)}: {GetId}";

        /// <summary>
        /// Lets a plain int be used where an Id is expected; the IdOf extension does the same
        /// explicitly.
        /// </summary>
        public static implicit operator Id<TEntity>(int get)
        {
            return new Id<TEntity>(get);
        }
    }
}
