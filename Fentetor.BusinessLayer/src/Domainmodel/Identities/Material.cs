/*
 * MaterialId identifies something by an int in a type of its own, with a converter to and from
 * int. == and != call Equals, which compares Value only.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct MaterialId : IEquatable<MaterialId>
    {
        public MaterialId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(MaterialId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is MaterialId c) return Equals(c);
            return false;
        }
        /// <summary>
        /// Returning Value keeps hash and equality in step: equal ids share a hash.
        /// </summary>
        public override int GetHashCode() => Value;
        public override string ToString() => $"MaterialId #{Value}";

        public static bool operator ==(MaterialId left, MaterialId right) => left.Equals(right);
        public static bool operator !=(MaterialId left, MaterialId right) => !left.Equals(right);

        /// <summary>
        /// Makes MaterialId m = 3 compile, with no check on the number.
        /// </summary>
        public static implicit operator MaterialId(int id) => new MaterialId(id);
    }

    public readonly struct WrappedMaterialId : IWrapped<MaterialId, int>
    {
        public int From(MaterialId wrap) => wrap.Value;
        public MaterialId Into(int wrapped) => (MaterialId)wrapped;
    }

}
