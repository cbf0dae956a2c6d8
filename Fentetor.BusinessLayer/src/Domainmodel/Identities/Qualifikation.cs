/*
 * QualifikationId gives an int key its own readonly type, with a field-free converter to and from
 * int. Typed and raw forms can then be swapped where IWrapped is used. Identity is the int alone.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct QualifikationId : IEquatable<QualifikationId>
    {
        public QualifikationId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(QualifikationId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is QualifikationId c) return Equals(c);
            return false;
        }
        /// <summary>
        /// The hash equals Value, so equal ids always hash the same.
        /// </summary>
        public override int GetHashCode() => Value;
        public override string ToString() => $"QualifikationId #{Value}";

        public static bool operator ==(QualifikationId left, QualifikationId right) => left.Equals(right);
        public static bool operator !=(QualifikationId left, QualifikationId right) => !left.Equals(right);

        /// <summary>
        /// Any int, 0 included, becomes an id.
        /// </summary>
        public static implicit operator QualifikationId(int id) => new QualifikationId(id);
    }

    public readonly struct WrappedQualifikationId : IWrapped<QualifikationId, int>
    {
        public int From(QualifikationId wrap) => wrap.Value;
        public QualifikationId Into(int wrapped) => (QualifikationId)wrapped;
    }

}
