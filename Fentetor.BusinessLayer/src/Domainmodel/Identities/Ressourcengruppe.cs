/*
 * RessourcengruppeId wraps an int key in its own type, separate from RessourceId, with From/Into
 * to map it to and from int. == and != route through Equals, so all comparisons agree on Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct RessourcengruppeId : IEquatable<RessourcengruppeId>
    {
        public RessourcengruppeId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(RessourcengruppeId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is RessourcengruppeId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: 11 prints "RessourcengruppeId #11".
        /// </summary>
        public override string ToString() => $"RessourcengruppeId #{Value}";

        public static bool operator ==(RessourcengruppeId left, RessourcengruppeId right) => left.Equals(right);
        public static bool operator !=(RessourcengruppeId left, RessourcengruppeId right) => !left.Equals(right);

        /// <summary>
        /// Every int is accepted, so default(RessourcengruppeId) equals an id made from 0.
        /// </summary>
        public static implicit operator RessourcengruppeId(int id) => new RessourcengruppeId(id);
    }

    public readonly struct WrappedRessourcengruppeId : IWrapped<RessourcengruppeId, int>
    {
        public int From(RessourcengruppeId wrap) => wrap.Value;
        public RessourcengruppeId Into(int wrapped) => (RessourcengruppeId)wrapped;
    }

}
