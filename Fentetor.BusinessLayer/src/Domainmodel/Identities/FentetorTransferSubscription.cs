/*
 * FentetorTransferPlattformId is a typed int identifier with a field-free converter between it and
 * its int. Neither struct is declared readonly. Still, the id's only state is a get-only Value set
 * in the constructor, so an instance cannot change after creation.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public struct FentetorTransferPlattformId : IEquatable<FentetorTransferPlattformId>
    {
        public FentetorTransferPlattformId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FentetorTransferPlattformId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is FentetorTransferPlattformId c) return Equals(c);
            return false;
        }
        /// <summary>
        /// Returns Value unchanged, so equal ids give equal hashes, as Dictionary and HashSet
        /// require.
        /// </summary>
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: 12 prints "FentetorTransferPlattformId #12". The string is meant for reading and
        /// is never parsed back in the code shown.
        /// </summary>
        public override string ToString() => $"FentetorTransferPlattformId #{Value}";

        public static bool operator ==(FentetorTransferPlattformId left, FentetorTransferPlattformId right) => left.Equals(right);
        public static bool operator !=(FentetorTransferPlattformId left, FentetorTransferPlattformId right) => !left.Equals(right);

        public static implicit operator FentetorTransferPlattformId(int id) => new FentetorTransferPlattformId(id);
    }

    public struct WrappedFentetorTransferPlattformId : IWrapped<FentetorTransferPlattformId, int>
    {
        /// <summary>
        /// From and Into are inverses: Into(12) gives an id whose From is 12 again.
        /// </summary>
        public int From(FentetorTransferPlattformId wrap) => wrap.Value;
        public FentetorTransferPlattformId Into(int wrapped) => (FentetorTransferPlattformId)wrapped;
    }

}
