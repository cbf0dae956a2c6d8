/*
 * RessourcenmerkmalId is a typed int id with a converter to and from int. Neither struct is
 * declared readonly. Still, Value has only a getter and is set once in the constructor, so an id
 * cannot change afterwards.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public struct RessourcenmerkmalId : IEquatable<RessourcenmerkmalId>
    {
        public RessourcenmerkmalId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(RessourcenmerkmalId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Only a boxed RessourcenmerkmalId can match; a RessourceId with the same number
            // returns false.
            if (obj is RessourcenmerkmalId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"RessourcenmerkmalId #{Value}";

        public static bool operator ==(RessourcenmerkmalId left, RessourcenmerkmalId right) => left.Equals(right);
        public static bool operator !=(RessourcenmerkmalId left, RessourcenmerkmalId right) => !left.Equals(right);

        public static implicit operator RessourcenmerkmalId(int id) => new RessourcenmerkmalId(id);
    }

    public struct WrappedRessourcenmerkmalId : IWrapped<RessourcenmerkmalId, int>
    {
        public int From(RessourcenmerkmalId wrap) => wrap.Value;
        /// <summary>
        /// From(Into(n)) returns n for every int.
        /// </summary>
        public RessourcenmerkmalId Into(int wrapped) => (RessourcenmerkmalId)wrapped;
    }

}
