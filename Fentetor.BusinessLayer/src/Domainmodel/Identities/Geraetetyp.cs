/*
 * GeraetetypId is a typed int identifier whose equality, hash and text rest on Value alone.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{public struct GeraetetypId : IEquatable<GeraetetypId>
    {
        public GeraetetypId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(GeraetetypId other) => Value == other.Value;

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Gives the same result as a type test followed by Equals: true only for a boxed
            // GeraetetypId with an equal int.
            return obj is GeraetetypId c && Equals(c);
        }

        public override int GetHashCode() => Value;

        public override string ToString() => $"GeraetetypId #{Value}";

        public static bool operator ==(GeraetetypId left, GeraetetypId right) => left.Equals(right);
        public static bool operator !=(GeraetetypId left, GeraetetypId right) => !left.Equals(right);

        /// <summary>
        /// Any int is accepted, so an id made from 0 equals default(GeraetetypId).
        /// </summary>
        public static implicit operator GeraetetypId(int id) => new GeraetetypId(id);
    }

}
