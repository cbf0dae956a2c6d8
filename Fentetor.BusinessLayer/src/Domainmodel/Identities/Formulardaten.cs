/*
 * FormulardatenId wraps an int key in its own type, with a converter that maps between that type
 * and int. Equality, hashing and printing use Value alone.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct FormulardatenId : IEquatable<FormulardatenId>
    {
        public FormulardatenId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(FormulardatenId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            // Pattern-matches the boxed value; only a FormulardatenId with the same int returns
            // true, and every other object returns false.
            if (obj is FormulardatenId c) return Equals(c);
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"FormulardatenId #{Value}";

        public static bool operator ==(FormulardatenId left, FormulardatenId right) => left.Equals(right);
        public static bool operator !=(FormulardatenId left, FormulardatenId right) => !left.Equals(right);

        public static implicit operator FormulardatenId(int id) => new FormulardatenId(id);
    }

    public readonly struct WrappedFormulardatenId : IWrapped<FormulardatenId, int>
    {
        public int From(FormulardatenId wrap) => wrap.Value;
        /// <summary>
        /// The cast goes through the implicit int conversion declared on FormulardatenId.
        /// </summary>
        public FormulardatenId Into(int wrapped) => (FormulardatenId)wrapped;
    }

}
