/*
 * QualifikationsstundensatztypId is an int-backed id in its own type, so it cannot be mixed with
 * the other ids. A stateless converter maps it to and from int for IWrapped-based code. All
 * equality, hashing and printing go through Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct QualifikationsstundensatztypId : IEquatable<QualifikationsstundensatztypId>
    {
        public QualifikationsstundensatztypId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(QualifikationsstundensatztypId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is QualifikationsstundensatztypId c) return Equals(c);
            // Reached for non-null objects of any other type, such as a boxed int or another id
            // type.
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"QualifikationsstundensatztypId #{Value}";

        public static bool operator ==(QualifikationsstundensatztypId left, QualifikationsstundensatztypId right) => left.Equals(right);
        public static bool operator !=(QualifikationsstundensatztypId left, QualifikationsstundensatztypId right) => !left.Equals(right);

        /// <summary>
        /// No range check: negative or zero ints become ids, and the default value has Value 0.
        /// </summary>
        public static implicit operator QualifikationsstundensatztypId(int id) => new QualifikationsstundensatztypId(id);
    }

    public readonly struct WrappedQualifikationsstundensatztypId : IWrapped<QualifikationsstundensatztypId, int>
    {
        public int From(QualifikationsstundensatztypId wrap) => wrap.Value;
        public QualifikationsstundensatztypId Into(int wrapped) => (QualifikationsstundensatztypId)wrapped;
    }

}
