/*
 * Pairs the typed id with a converter to and from int. The converter holds no fields, so any
 * instance of it behaves the same.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    /// <summary>
    /// Identifier for a FentetorCronJob. It compares, hashes and prints by its int alone. For
    /// example, 7 prints as "FentetorCronJobId #7".
    /// </summary>
    public readonly struct FentetorCronJobId : IEquatable<FentetorCronJobId>
    {
        public FentetorCronJobId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FentetorCronJobId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Matches only boxed FentetorCronJobId values. Passing the raw int 7 as an object
            // therefore returns false, even though the id prints with 7.
            if (obj is FentetorCronJobId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"FentetorCronJobId #{Value}";

        public static bool operator ==(FentetorCronJobId left, FentetorCronJobId right) => left.Equals(right);
        public static bool operator !=(FentetorCronJobId left, FentetorCronJobId right) => !left.Equals(right);

        /// <summary>
        /// No validation: every int, including 0 and negatives, becomes an id, and
        /// default(FentetorCronJobId) has Value 0.
        /// </summary>
        public static implicit operator FentetorCronJobId(int id) => new FentetorCronJobId(id);
    }

    public struct WrappedFentetorCronJobId : IWrapped<FentetorCronJobId, int>
    {
        public int From(FentetorCronJobId wrap) => wrap.Value;
        public FentetorCronJobId Into(int wrapped) => (FentetorCronJobId)wrapped;
    }

}
