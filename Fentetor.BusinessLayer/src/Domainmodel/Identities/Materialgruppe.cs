/*
 * MaterialgruppeId wraps an int key in its own readonly type. Its converter gives code using
 * IWrapped a way to move between that type and int. Two ids are equal exactly when their Values
 * are.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct MaterialgruppeId : IEquatable<MaterialgruppeId>
    {
        public MaterialgruppeId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(MaterialgruppeId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is MaterialgruppeId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        /// <summary>
        /// Example: 6 gives "MaterialgruppeId #6".
        /// </summary>
        public override string ToString() => $"MaterialgruppeId #{Value}";

        public static bool operator ==(MaterialgruppeId left, MaterialgruppeId right) => left.Equals(right);
        public static bool operator !=(MaterialgruppeId left, MaterialgruppeId right) => !left.Equals(right);

        public static implicit operator MaterialgruppeId(int id) => new MaterialgruppeId(id);
    }

    public readonly struct WrappedMaterialgruppeId : IWrapped<MaterialgruppeId, int>
    {
        public int From(MaterialgruppeId wrap) => wrap.Value;
        /// <summary>
        /// Into uses the implicit conversion, so it accepts any int without a check; From simply
        /// reads Value.
        /// </summary>
        public MaterialgruppeId Into(int wrapped) => (MaterialgruppeId)wrapped;
    }

}
