/*
 * MaterialbuchungId is a typed int key distinct from MaterialId, so the two cannot be exchanged. A
 * stateless converter maps the key to and from its int. All members derive from Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct MaterialbuchungId : IEquatable<MaterialbuchungId>
    {
        public MaterialbuchungId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(MaterialbuchungId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // A MaterialId with the same int is a different type and yields false.
            if (obj is MaterialbuchungId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"MaterialbuchungId #{Value}";

        public static bool operator ==(MaterialbuchungId left, MaterialbuchungId right) => left.Equals(right);
        public static bool operator !=(MaterialbuchungId left, MaterialbuchungId right) => !left.Equals(right);

        /// <summary>
        /// Every int converts, so default(MaterialbuchungId) equals an id made from 0.
        /// </summary>
        public static implicit operator MaterialbuchungId(int id) => new MaterialbuchungId(id);
    }

    public readonly struct WrappedMaterialbuchungId : IWrapped<MaterialbuchungId, int>
    {
        public int From(MaterialbuchungId wrap) => wrap.Value;
        public MaterialbuchungId Into(int wrapped) => (MaterialbuchungId)wrapped;
    }

}
